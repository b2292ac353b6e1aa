/*
 * Serves a stylesheet for the custom scheme, built on every request from two Configuration
 * switches, so each page load reflects the current settings. Any request for another resource gets
 * no handler from this factory.
 */
using System.Text;
using CefSharp;

namespace TwitterInAnApp
{
    /// <summary>
    /// Answers the "custom" scheme: custom://twitterinanappcustom.css is the stylesheet built from
    /// the TweetDeck settings.
    /// </summary>
    public class CustomSchemeHandlerFactory : ISchemeHandlerFactory
    {
        public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
        {
            if (request.Url.Split('?')[0].EndsWith("twitterinanappcustom.css"))
            {
                return ResourceHandler.FromString(GetCustomCSS(), "text/css");
            }

            return null;
        }

        public static string GetCustomCSS()
        {
            var css = new StringBuilder();

            // With both switches on, both rules are emitted; display: none from the first still
            // hides the buttons.
            if (Configuration.HideConversationButtons)
            {
                css.AppendLine(".js-show-this-thread, .js-show-conversation { display: none !important; }");
            }

            if (Configuration.EnableConversationButtonFix)
            {
                css.AppendLine(".js-show-this-thread, .js-show-conversation { position: relative; z-index: 1; pointer-events: auto; }");
            }

            return css.ToString();
        }
    }
}
