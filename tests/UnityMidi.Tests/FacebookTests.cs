/*
 * Runs Facebook login and binding against the local game server, with FB.TestUser setting the
 * profile each click works with. Each action goes through Expect, which waits for its toast. The
 * test then reads the stored player row and checks the Facebook button, which is greyed and not
 * interactable whenever the stored login type is fb.
 */
using Facebook.Unity;
using UnityEngine;
using Xunit;

namespace UnityMidi.Tests
{
    public class FacebookTests : AccountTest
    {
        [Fact]
        public void AfterALogoutFacebookLoginStoresAnFbPlayerAndGreysTheButton()
        {
            StartServer();
            var dialog = BuildDialog();
            var button = Wire<FacebookBtn>("FacebookBtn");
            var info = Wire<PlayerInfoController>("PlayerInfo");
            info.androidLoginController = Add<AndroidLoginController>("Login");
            info.androidLoginController.mScreenManager = screen;
            info.androidLoginController.mLoginDialogAnima = dialog.mLoginDialogAnima;
            // A stored player who logged in through Facebook leaves the button non-interactable
            // after the first frame, until Logout re-enables it and opens the login dialog.
            DataServicePlayer.getInstance().UpdatePlayer(new Player { uid = 9, userName = "Bo", loginType = "fb", token = "t" });
            root.SetActive(true);
            Frames(1);
            Assert.False(button.fbBtn.interactable);
            info.Logout();
            Seconds(0.5f);
            Assert.True(button.fbBtn.interactable && Open(dialog.mLoginDialogAnima));
            FB.TestUser = new FB.User("42", "Ann", "female", "http://pic.example/ann.png");
            Expect("loginSuccess", dialog.OnFacebookBtnClick);
            Player p = Stored();
            // The server hands out uid 1, the stored Facebook id is the profile id prefixed with
            // fb, and the profile gender female is stored as 0.
            Assert.Equal((1, "fb", "fb42", "Ann", 0, "http://pic.example/ann.png"), (p.uid, p.loginType, p.fbid, p.userName, p.gender, p.avatarUrl));
            Assert.NotEmpty(p.token);
            Frames(1);
            Assert.False(button.fbBtn.interactable);
            Assert.Equal(Color.gray, button.fbImage.color);
            Assert.False(dialog.mLoginDialogAnima.GetBool("Open"));
        }

        [Fact]
        public void ProfileGenderIsMappedAndAFailedLoginReopensTheDialog()
        {
            var dialog = BuildDialog();
            root.SetActive(true);
            // The first click toasts loginFailed and leaves the dialog open.
            Expect("loginFailed", dialog.OnFacebookBtnClick);
            Assert.True(dialog.mLoginDialogAnima.GetBool("Open"));
            // Gender strings map male to 1, female to 0 and anything else to 2. They are checked
            // right after the click, before the networkError toast arrives, because no server is
            // running in this test.
            foreach (var (gender, expected) in new[] { ("male", 1), ("female", 0), ("custom", 2) })
            {
                FB.TestUser = new FB.User("7", "Bo", gender, "http://pic.example/bo.png");
                Expect("networkError", () =>
                {
                    dialog.OnFacebookBtnClick();
                    Assert.Equal(expected, DataServicePlayer.getInstance().GetPlayer().gender);
                });
            }
        }

        [Fact]
        public void BindFacebookAccount()
        {
            StartServer();
            // Two guest accounts are registered first so that uids 1 and 2, used by the bind cases
            // below, exist on the server.
            Server("regist?type=imei");
            Server("regist?type=imei");
            Wire(Screens());
            var bind = Wire<LoginSNSBindController>("Bind");
            var button = Wire<FacebookBtn>("FacebookBtn");
            root.SetActive(true);
            Frames(1);
            Assert.True(button.fbBtn.interactable);
            DataServicePlayer.getInstance().UpdatePlayer(new Player { uid = 1, userName = "guest1", loginType = "imei" });
            FB.TestUser = new FB.User("7", "Bo", "male", "http://pic.example/bo.png");
            // Binding keeps uid 1 and the user name, but turns the stored login type to fb with id
            // fb7.
            Expect("bindSuccess", bind.ClickBindBtn);
            Player p = Stored();
            Assert.Equal((1, "fb", "fb7", "Bo"), (p.uid, p.loginType, p.fbid, p.userName));
            Frames(1);
            Assert.False(button.fbBtn.interactable);

            DataServicePlayer.getInstance().UpdatePlayer(new Player { uid = 2, userName = "guest2", loginType = "imei" });
            // Binding the same profile to a second guest is refused with accountRegisted and
            // leaves that row as imei. With no profile at all, the bind toasts serverError.
            Expect("accountRegisted", bind.ClickBindBtn);
            Assert.Equal("imei", Stored().loginType);
            FB.TestUser = null;
            Expect("serverError", bind.ClickBindBtn);
        }
    }
}
