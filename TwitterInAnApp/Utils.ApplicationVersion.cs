/*
 * Passes through to ApplicationAssemblyUtility to get the application version string, either with
 * no assembly given or for a supplied assembly.
 */
namespace TwitterInAnApp
{
    public static class Utilities
    {
        public static string BuildVersion()
        {
            return ApplicationAssemblyUtility.GetApplicationVersionNumber();
        }

        public static string BuildVersion(System.Reflection.Assembly sourceAssembly)
        {
            return ApplicationAssemblyUtility.GetApplicationVersionNumber(sourceAssembly);
        }
    }
}
