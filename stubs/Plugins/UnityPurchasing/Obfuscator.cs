// Stand-in for Unity IAP's receipt-key obfuscator: by the project's rule the tangle data stays encoded; see README.md.
using System;

namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        public static byte[] DeObfuscate(byte[] data, int[] order, int key)
        {
            throw new NotSupportedException("the tangle data stays encoded");
        }
    }
}
