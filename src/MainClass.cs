/*
 * Starts a script application from libraries kept as byte arrays in an embedded resource set. The
 * static constructor loads seven libraries, stores each in list under its full name and hooks
 * AssemblyResolve so that other requested names are also loaded from the resources. Main calls
 * RunCode, which unhooks the resolver, registers the seven libraries with a plugin manager, builds
 * the script engine and runs the root script found in the entry assembly.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Collections.Generic;
using System.Windows.Forms;


partial class MainClass
{
	static Produire.ScriptEngine engine;
	/// <summary>
	/// Maps assembly full names to loaded assemblies; a null value marks a name that is being
	/// loaded or failed to load.
	/// </summary>
	public static Dictionary<string,Assembly> list;
	
	static MainClass()
	{
		list = new Dictionary<string,Assembly>();
		// rm must be set before the loads below and before Resolve can run, since both read it.
		rm = new ResourceManager( "MID2BAR300a_original_new.PApplication", typeof( MainClass ).Assembly );

		AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler( HandleException );
		Assembly asLib;
		asLib = Assembly.Load( ( byte [] )rm.GetObject( "utopiat.Host, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11" ) );
		list[ asLib.FullName ] = asLib;
		asLib = Assembly.Load( ( byte [] )rm.GetObject( "Produire.Core, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11" ) );
		list[ asLib.FullName ] = asLib;
		asLib = Assembly.Load( ( byte [] )rm.GetObject( "Produire.WinControl, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11" ) );
		list[ asLib.FullName ] = asLib;
		asLib = Assembly.Load( ( byte [] )rm.GetObject( "utopiat.Control, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11" ) );
		list[ asLib.FullName ] = asLib;
		asLib = Assembly.Load( ( byte [] )rm.GetObject( "Produire.File, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11" ) );
		list[ asLib.FullName ] = asLib;
		asLib = Assembly.Load( ( byte [] )rm.GetObject( "Produire.WMP, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null" ) );
		list[ asLib.FullName ] = asLib;
		asLib = Assembly.Load( ( byte [] )rm.GetObject( "Produire.PGraphics, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11" ) );
		list[ asLib.FullName ] = asLib;

		AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler( Resolve );
	}
	
	
	static Assembly Resolve( object sender, ResolveEventArgs args )
	{
		string key = args.Name;
		if( !list.ContainsKey( key ) ) {
			// Storing null first means a failed load returns null and is never retried, and a
			// nested request for the same name during the load gets null instead of recursing.
			list[ key ] = null;
			try {
				Assembly asLib;
				asLib = Assembly.Load( ( byte [] )rm.GetObject( key ) );
				list[ asLib.FullName ] = asLib;
			} catch {
			}
		}
		return list[ key ];
	}
	static ResourceManager rm;
	
	internal void RunCode( string[] args )
	{
		// The returned dictionary replaces list, so the lookups below read from it; a missing key
		// throws KeyNotFoundException.
		list = Produire.TypeModel.PluginManager.GetResourceAssemblies( list );
		
		// A new delegate for the same static method matches the one added in the static
		// constructor and detaches it, so unresolved names are no longer loaded from the resources
		// after this point.
		AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler( Resolve );
		Produire.TypeModel.PluginManager.LoadBaseLibrary();
		Produire.TypeModel.PluginManager pm = new Produire.TypeModel.PluginManager();
		pm.LoadAsStandard( list[ "utopiat.Host, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11" ], "utopiat.Host.dll" );
		pm.LoadAsStandard( list[ "Produire.Core, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11" ], "Produire.Core.dll" );
		pm.LoadAsStandard( list[ "Produire.WinControl, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11" ], "Produire.WinControl.dll" );
		pm.LoadAsStandard( list[ "utopiat.Control, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11" ], "utopiat.Control.dll" );
		pm.LoadAsStandard( list[ "Produire.File, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11" ], "Produire.File.dll" );
		pm.LoadAsStandard( list[ "Produire.WMP, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null" ], "Produire.WMP.dll" );
		pm.LoadAsStandard( list[ "Produire.PGraphics, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11" ], "Produire.PGraphics.dll" );

		Assembly assembly = Assembly.GetEntryAssembly();
		
		Produire.ScriptEngine.SetMessageNotifierName( "Produire.CoreLibrary.WinFormMessageNotifier, Produire.WinControl, Version=1.0.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11" );
		
		
		engine = new Produire.ScriptEngine();
		engine.ApplicationArguments = args;
		engine.SetInvokeControl();
		
		
		Produire.ProduireFile rootFile = Produire.ProduireFile.Load( assembly, "MID2BAR300a_original_new", "MID2BAR300a_original_new.rdrx" );
		
		
		// If the root script cannot be loaded, the method returns without running anything.
		if( rootFile != null )
			engine.Run( rootFile, pm );
	}
	
	
	/// <summary>
	/// Windows Forms needs a single-threaded apartment for COM-based features such as the clipboard
	/// and drag and drop.
	/// </summary>
	[STAThread]
	public static void Main( string[] args )
	{
		Application.EnableVisualStyles();
		// Both calls must come before any window is created, since
		// SetCompatibleTextRenderingDefault throws once one exists.
		Application.SetCompatibleTextRenderingDefault(false);
		MainClass app = new MainClass();
		app.RunCode( args );
	}
}
