namespace LANNOTRA
{
    public class Utility
    {
        /// <summary>
        /// The text as the panel shows it, in the current culture; 0 when it does not parse.
        /// </summary>
        public static float Str2Float(string text)
        {
            float value = 0f;
            if (!float.TryParse(text, out value))
            {
                return 0f;
            }
            return value;
        }
    }
}
