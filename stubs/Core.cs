// Stand-in for the Produire runtime's Produire.Core: it keeps the libraries and shows one notice; it interprets no script.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Produire
{
	public interface IMessageNotifier
	{
		void Show( string message, string title );
	}

	public class ScriptEngine
	{
		static string notifierName;
		Control invokeControl;

		public string[] ApplicationArguments { get; set; }

		public static void SetMessageNotifierName( string name )
		{
			notifierName = name;
		}

		public void SetInvokeControl()
		{
			invokeControl = new Control();
			// Reading Handle creates it on this thread.
			IntPtr handle = invokeControl.Handle;
		}

		public void Run( ProduireFile rootFile, TypeModel.PluginManager pm )
		{
			IMessageNotifier notifier = ( IMessageNotifier )Activator.CreateInstance( Type.GetType( notifierName, true ) );
			string message = string.Join( "\n", pm.Standard.ConvertAll( library => library.Key ) ) + "\n\n" + string.Join( " ", ApplicationArguments );
			invokeControl.Invoke( new MethodInvoker( () => notifier.Show( message, rootFile.Name ) ) );
		}
	}

	public class ProduireFile
	{
		public string Name;

		public static ProduireFile Load( Assembly assembly, string name, string fileName )
		{
			if( assembly.GetManifestResourceInfo( name + "." + fileName ) == null )
				return null;
			ProduireFile file = new ProduireFile();
			file.Name = fileName;
			return file;
		}
	}
}

namespace Produire.TypeModel
{
	public class PluginManager
	{
		static Dictionary<string,Assembly> resources;
		public List<KeyValuePair<string,Assembly>> Standard = new List<KeyValuePair<string,Assembly>>();

		public static Dictionary<string,Assembly> GetResourceAssemblies( Dictionary<string,Assembly> list )
		{
			resources = list;
			AppDomain.CurrentDomain.AssemblyResolve += Resolve;
			return list;
		}

		static Assembly Resolve( object sender, ResolveEventArgs args )
		{
			Assembly assembly;
			resources.TryGetValue( args.Name, out assembly );
			return assembly;
		}

		public static void LoadBaseLibrary()
		{
			// The stand-in has no base library to load.
		}

		public void LoadAsStandard( Assembly assembly, string fileName )
		{
			Standard.Add( new KeyValuePair<string,Assembly>( fileName, assembly ) );
		}
	}
}
