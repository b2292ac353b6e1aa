using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace TwitterInAnApp.Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(Resources.resourceMan, null))
				{
					ResourceManager resourceManager = new ResourceManager("TwitterInAnApp.Properties.Resources", typeof(Resources).Assembly);
					Resources.resourceMan = resourceManager;
				}
				return Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return Resources.resourceCulture;
			}
			set
			{
				Resources.resourceCulture = value;
			}
		}

		internal static string CloseButtonText
		{
			get
			{
				return Resources.ResourceManager.GetString("CloseButtonText", Resources.resourceCulture);
			}
		}

		internal static string ExitButtonText
		{
			get
			{
				return Resources.ResourceManager.GetString("ExitButtonText", Resources.resourceCulture);
			}
		}

		internal static string NewActivityText
		{
			get
			{
				return Resources.ResourceManager.GetString("NewActivityText", Resources.resourceCulture);
			}
		}

		internal static string NewMentionText
		{
			get
			{
				return Resources.ResourceManager.GetString("NewMentionText", Resources.resourceCulture);
			}
		}

		internal static string NoNewActivityText
		{
			get
			{
				return Resources.ResourceManager.GetString("NoNewActivityText", Resources.resourceCulture);
			}
		}

		internal static string StrapLine
		{
			get
			{
				return Resources.ResourceManager.GetString("StrapLine", Resources.resourceCulture);
			}
		}

		internal Resources()
		{
		}
	}
}
