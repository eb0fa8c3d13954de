namespace LANNOTRA
{
    using System;

    /// <summary>
    /// Tables indexed by the input type code 0x00 to 0x2A; codes 0x1D to 0x1F are unused and hold 0.
    /// </summary>
    public class Var
    {
        // The type's range in its engineering unit: mV, V, mA, or °C for thermocouples and RTDs.
        public static float[] gTypeMin = new float[] {
            -15f, -50f, -100f, -500f, -1f, -2.5f, -20f, 4f, -10f, -5f, -1f, -500f, -150f, -20f,
            -210f, -270f, -270f, -270f, 0f, 0f, 0f, -270f, 0f, -200f, -200f, -200f,
            0f, -150f, -50f, 0f, 0f, 0f,
            -100f, 0f, 0f, 0f, -100f, 0f, 0f, 0f, -80f, 0f, -200f };
        public static float[] gTypeMax = new float[] {
            15f, 50f, 100f, 500f, 1f, 2.5f, 20f, 20f, 10f, 5f, 1f, 500f, 150f, 20f,
            760f, 1372f, 400f, 1000f, 1768f, 1768f, 1820f, 1300f, 2320f, 800f, 100f, 900f,
            20f, 150f, 50f, 0f, 0f, 0f,
            100f, 100f, 200f, 600f, 100f, 100f, 200f, 600f, 100f, 100f, 600f };
        // The power of ten between the engineering value and the module's raw whole number.
        public static int[] gMEnginSize = Var.EnginSizes();

        /// <summary>
        /// For each type the largest of 1, 10, 100, 1000 and 10000 that keeps the type's largest
        /// magnitude times it within 32767; 0 for the unused codes.
        /// </summary>
        private static int[] EnginSizes()
        {
            int[] sizes = new int[Var.gTypeMax.Length];
            for (int i = 0; i < sizes.Length; i++)
            {
                float magnitude = Math.Max(Math.Abs(Var.gTypeMin[i]), Math.Abs(Var.gTypeMax[i]));
                if (magnitude == 0f)
                {
                    continue;
                }
                sizes[i] = 10000;
                while ((sizes[i] > 1) && ((magnitude * sizes[i]) > 32767f))
                {
                    sizes[i] = sizes[i] / 10;
                }
            }
            return sizes;
        }
    }
}
