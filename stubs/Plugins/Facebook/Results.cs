// Stand-in for the Facebook SDK for Unity's results and access token (a sign-in service); see README.md.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    internal class Result : ILoginResult, IGraphResult
    {
        public string Error { get; private set; }
        public bool Cancelled { get; private set; }
        public string RawResult { get; private set; }

        public Result(string error, bool cancelled, string rawResult)
        {
            Error = error; Cancelled = cancelled; RawResult = rawResult;
        }
    }

    /// <summary>
    /// Unlike the SDK's token, this one holds no token string or expiration time, so it never
    /// expires.
    /// </summary>
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId; Permissions = permissions;
        }

        public override string ToString()
        {
            return "AccessToken(UserId=" + UserId + ", Permissions=" + string.Join(",", Permissions) + ")";
        }
    }
}
