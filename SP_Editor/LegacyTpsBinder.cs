using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace SP_Editor
{
	/// <summary>
	/// Reads the page list of a .tps file. The editor's classes (pages, shapes, text, page
	/// setup) were once spread over several assemblies (MyGraphics, PageSetup, SPDATA …) and now
	/// all live in this one, so a type named with an assembly that cannot be loaded is looked up
	/// here, also inside generic arguments.
	/// </summary>
	public sealed class LegacyTpsBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			return Type.GetType(typeName + ", " + assemblyName, ResolveAssembly, null, false)
				?? typeof(LegacyTpsBinder).Assembly.GetType(typeName, false);
		}

		private static Assembly ResolveAssembly(AssemblyName name)
		{
			try
			{
				return Assembly.Load(name);
			}
			catch (Exception)
			{
				return typeof(LegacyTpsBinder).Assembly;
			}
		}
	}
}
