/*
 * Tests the built executable in the test base directory in two ways. One test launches it under
 * mono and closes its notice window with xdotool. The other test calls its private resolver
 * through reflection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using NUnit.Framework;

[TestFixture]
public class Tests
{
	static readonly string bin = AppDomain.CurrentDomain.BaseDirectory;

	/// <summary>
	/// The output is read to its end before WaitForExit, so a child process that fills the
	/// redirected pipe cannot block while waiting for a reader.
	/// </summary>
	static string Run( string file, string arguments )
	{
		ProcessStartInfo info = new ProcessStartInfo( file, arguments );
		info.UseShellExecute = false;
		info.RedirectStandardOutput = true;
		Process process = Process.Start( info );
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return output.Trim();
	}

	[Test]
	public void StartShowsNoticeAndEndsWhenClosed()
	{
		ProcessStartInfo info = new ProcessStartInfo( "mono", "MID2BAR300a_original_new.exe one two" );
		info.WorkingDirectory = bin;
		info.UseShellExecute = false;
		Process program = Process.Start( info );
		string window = "";
		// Polls once a second for up to sixty seconds, until xdotool prints the id of a window
		// whose name matches.
		for( int i = 0; i < 60 && window == ""; i++ ) {
			Thread.Sleep( 1000 );
			window = Run( "xdotool", "search --name MID2BAR300a_original_new.rdrx" );
		}
		Assert.AreNotEqual( "", window, "no notice window" );
		// xdotool may print several ids, one per line, so only the first window is focused and
		// sent Return.
		Run( "xdotool", "windowfocus --sync " + window.Split( '\n' )[ 0 ] + " key Return" );
		Assert.IsTrue( program.WaitForExit( 60000 ), "the program did not end" );
		Assert.AreEqual( 0, program.ExitCode );
	}

	[Test]
	public void ResolveServesEmbeddedLibrariesAndRemembersMisses()
	{
		Type main = Assembly.LoadFrom( Path.Combine( bin, "MID2BAR300a_original_new.exe" ) ).GetType( "MainClass" );
		MethodInfo resolve = main.GetMethod( "Resolve", BindingFlags.NonPublic | BindingFlags.Static );
		string core = "Produire.Core, Version=0.1.0.0, Culture=neutral, PublicKeyToken=cdfd51753ea89a11";
		Assembly library = ( Assembly )resolve.Invoke( null, new object[] { null, new ResolveEventArgs( core ) } );
		Assert.AreEqual( core, library.FullName );

		string missing = "Missing, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
		Assert.IsNull( resolve.Invoke( null, new object[] { null, new ResolveEventArgs( missing ) } ) );
		// A failed lookup must leave its name in the public static field list with a null value.
		Dictionary<string,Assembly> list = ( Dictionary<string,Assembly> )main.GetField( "list" ).GetValue( null );
		Assert.IsTrue( list.ContainsKey( missing ) );
		Assert.IsNull( list[ missing ] );
	}
}
