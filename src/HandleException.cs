/*
 * Shows the string form of an unhandled exception's object in a message box.
 */
using System;
using System.Windows.Forms;


partial class MainClass
{
	static void HandleException( object sender, UnhandledExceptionEventArgs e )
	{
		MessageBox.Show( e.ExceptionObject.ToString() );
	}
}
