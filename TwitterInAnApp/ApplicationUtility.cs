using System;
using System.Windows.Forms;

namespace TwitterInAnApp
{
    public static class ApplicationUtility
    {
        /// <summary>
        /// True when one of this program's forms has the focus.
        /// </summary>
        public static bool ApplicationIsActivated()
        {
            return Form.ActiveForm != null;
        }

        /// <summary>
        /// The program's folder, which holds the Images folder.
        /// </summary>
        public static string ApplicationPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }

    public static class ApplicationAssemblyUtility
    {
        public static string GetApplicationVersionNumber()
        {
            return GetApplicationVersionNumber(typeof(ApplicationAssemblyUtility).Assembly);
        }

        public static string GetApplicationVersionNumber(System.Reflection.Assembly sourceAssembly)
        {
            return sourceAssembly.GetName().Version.ToString();
        }
    }
}
