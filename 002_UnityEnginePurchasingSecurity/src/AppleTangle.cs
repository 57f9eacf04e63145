#if UNITY_IOS || UNITY_TVOS || UNITY_EDITOR || UNITY_STANDALONE_OSX
namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        private static byte[] data = System.Convert.FromBase64String("1z+4BJBHexyckN/ABo+xgDwH83+Aobaz5bS6o7rxwMDc1ZD53tOegcmQ0cPDxd3Vw5DR09PVwMTR3tPV9c6v/NvgJvE5dMTSu6Az8TeDOjG4m7axtbW3srGmrtjExMDDip+fx8TZ1tnT0cTVkNLJkNHeyZDA0cLEloCUtrPltLujrfHAwNzVkPPVwsQORMMrXmLUv3vJ/4RoEo5JyE/beCUuyrwU9zvrZKaHg3t0v/1+pNlhgDK0C4AysxMQs7KxsrKxsoC9trmUUlthB8Bvv/VRl3pB3chdVwWnp7aAv7az5a2jsbFPtLWAs7GxT4Ctz/EYKElhetYslNuhYBMLVKuac6/E2N/C2cTJgaaApLaz5bSzo73xwNnW2dPRxNnf3pDxxcTY38LZxMmBkNHe1JDT1cLE2dbZ09HE2d/ekMCvNTM1qymN94dCGSvwPpxkASCiaJ+AMXO2uJu2sbW1t7KygDEGqjED6Re1ucyn8OahrsRjBzuTi/cTZd8YbM6ShXqVZWm/ZttkEpSToUcRHL8tjUOb+ZiqeE5+BQm+ae6sZnuN4tXc2dHe09WQ396QxNjZw5DT1cIbE8Ei9+PlcR+f8QNIS1PAfVYT/LdczYkzO+OQY4h0AQ8q/7rbT5tMhYKBhICDhuqnvYOFgIKAiYKBhIC0tqOy5eOBo4ChtrPltLqjuvHAwJo2+DZHvbGxtbWwgNKBu4C5trPlO6k5bkn73EW3G5KAsliojkjguWO1sLMysb+wgDKxurIysbGwVCEZucDc1ZDz1cLE2dbZ09HE2d/ekPHFjZbXkDqD2ke9Mn9uWxOfSePa69SckNPVwsTZ1tnT0cTVkMDf3NnTybjugDKxobaz5a2QtDKxuIAysbSAtrPlrb60prSkm2DZ9yTGuU5E2z2Q39aQxNjVkMTY1d6Q0cDA3NnT0TKxsLa5mjb4NkfT1LWxgDFCgJq2AYDoXOq0gjzYAz+tbtXDT9fu1Qzc1ZD53tOegZaAlLaz5bS7o63xwHmpwkXtvmXP7ytClbMK5T/97b1BMKSbYNn3JMa5TkTbPZ7wFkf3/c+mgKS2s+W0s6O98cDA3NWQ4t/fxGmGz3E35WkXKQmC8ktoZcEuzhHiwtHTxNnT1ZDDxNHE1d3V3sTDnoDe1JDT397U2cTZ397DkN/WkMXD1dLc1ZDDxNHe1NHC1JDE1cLdw5DRkPPxgDKxkoC9trmaNvg2R72xsbH5aMYvg6TVEcckeZ2ys7GwsRMysT/DMdB2q+u5nyICSPT4QNCILqVFnvAWR/f9z7jugK+2s+Wtk7SogKYFih1Ev76wIrsBkaaexGWMvWvSpoOG6oDSgbuAubaz5bS2o7Ll44GjcNODx0eKt5zmW2q/kb5qCsOp/wW9trmaNvg2R72xsbW1sLMysbGw7NSFk6X7pemtAyRHRiwuf+AKcejgyoAyscaAvraz5a2/sbFPtLSzsrEHqw0j8pSimne/rQb9LO7TePswp68ha6734Fu1Xe7JNJ1bhhLn/OVcwNzVkOLf38SQ8/GArqe9gIaAhILHx57RwMDc1Z7T392f0cDA3NXT0YYp/J3IB108K2xDxytCxmLHgP9x4Bo6ZWpUTGC5t4cAxcWR");
        private static int[] order = new int[] { 21,9,40,25,35,39,10,50,18,21,53,29,17,39,29,45,49,37,52,54,22,38,24,51,50,40,38,49,29,35,56,44,33,56,41,41,38,40,54,56,40,58,46,43,46,56,49,55,49,51,52,57,55,55,58,59,56,59,58,59,60 };
        private static int key = 176;

        public static byte[] Data() {
        	return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
#endif
