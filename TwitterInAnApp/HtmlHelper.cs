using System.IO;

namespace TwitterInAnApp
{
    public static class HtmlHelper
    {
        /// <summary>
        /// The text of one of the program's embedded resources, or an empty string when there is
        /// no resource of that name.
        /// </summary>
        public static string GetEmbeddedHTML(string resourceName)
        {
            using (var stream = typeof(HtmlHelper).Assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return string.Empty;
                }

                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
