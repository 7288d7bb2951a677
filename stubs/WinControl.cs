// Stand-in for the Produire runtime's Produire.WinControl: the message notifier of Windows Forms.
using System.Windows.Forms;

namespace Produire.CoreLibrary
{
	public class WinFormMessageNotifier : IMessageNotifier
	{
		public void Show( string message, string title )
		{
			MessageBox.Show( message, title );
		}
	}
}
