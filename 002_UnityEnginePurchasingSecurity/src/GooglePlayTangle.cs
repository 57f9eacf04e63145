#if UNITY_ANDROID || UNITY_IOS
namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        private static byte[] data = System.Convert.FromBase64String("DpBogH3CzpR0p8+y33KzeNnQm66WY2p20kNNZt+A1ewe3TIEq4lt56OVuJBhgz7aiYuU9u2AqOR52e7NOBq9goWPvCh3Bij9EPnj2DEjTG3f83B8/wqpglv+wxTD6ALK7cCU8bZs/Uxu7GuTphNuw8+TTGmPg4a+0T4yTybc7AhO5xjcKAol9pU+TuMZwDNMGMAyBzg4lwLmMWMwc3HhH1GFWl+ofCYbKtcPJmoKffy/KOnR/H9xfk78f3R8/H9/ftando1GBw1sRSs159qmPPlHRq7Ncrrj/bfCBk78f1xOc3h3VPg2+Ilzf39/e359f2h0zrvSmLcBzMgFakWeMp8A0qnc1OT3F1Mr4eNQdFsFNK8IIWArTfMFiCqZEIwQDXx9f35/");
        private static int[] order = new int[] { 10,8,13,9,6,7,13,7,13,13,13,13,13,13,14 };
        private static int key = 126;

        public static byte[] Data() {
            return Obfuscator.DeObfuscate(data, order, key);
        }
	}
}
#endif
