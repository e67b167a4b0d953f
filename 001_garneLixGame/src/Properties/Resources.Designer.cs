using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace garneLixGame.Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[DebuggerNonUserCode]
	public class Resources
	{
		private static System.Resources.ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static System.Resources.ResourceManager ResourceManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (resourceMan == null)
				{
					System.Resources.ResourceManager resources = new System.Resources.ResourceManager("garneLixGame.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = resources;
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static System.Globalization.CultureInfo Culture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return resourceCulture;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				resourceCulture = value;
			}
		}

		public static string if2d
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("if2d", resourceCulture);
			}
		}

		public static Icon garnelix_null
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				object obj = ResourceManager.GetObject("garnelix_null", resourceCulture);
				return (Icon)obj;
			}
		}

		public static Icon garnelixexe
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				object obj = ResourceManager.GetObject("garnelixexe", resourceCulture);
				return (Icon)obj;
			}
		}

		public static string S
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("S", resourceCulture);
			}
		}

		public static string ui
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ResourceManager.GetString("ui", resourceCulture);
			}
		}
	}
}
