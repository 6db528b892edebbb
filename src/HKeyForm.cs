/*
 * Gives a form a hidden message window that receives the hardware hot keys. The constructor
 * creates the window, then registers the trigger keys against its handle. When a WM_HOTKEY message
 * arrives, the window passes its WParam to the form's ButtonPressed.
 */
using System.Drawing;

using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace StockTaker
{
	/// <summary>
	/// HKeyForm class
	/// </summary>
	public class HKeyForm : System.Windows.Forms.Form
	{
		private HardKeyMessageWindow m_MessageWindow ;		
		/// <summary>
		/// Constructor to initialize the form and register it to the MessageWindow
		/// </summary>
		public HKeyForm()
		{
			// The message window must exist before its Hwnd can be used to register the keys.
			this.m_MessageWindow = new HardKeyMessageWindow( this ) ;
			RegisterHKeys.RegisterRecordKey(this.m_MessageWindow.Hwnd)	;

		}
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );			
		}
		/// <summary>
		/// Update the form with keys pressed...
		/// </summary>
		/// <param name="button"></param>
		public void ButtonPressed(int button)
		{
		}
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// HKeyForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Name = "HKeyForm";
			this.ResumeLayout(false);
		}


		
	}
	/// <summary>
	/// HardKeyMessageWindow class taks care of all the windows messages
	/// HW key presses
	/// </summary>
	public class HardKeyMessageWindow : MessageWindow
	{    
		/// <summary>
		/// Windows mesg id for hotkey
		/// </summary>
		public const int WM_HOTKEY		= 0x0312 ;

		 
		/// <summary>
		/// instance of the form.. pased by parent
		/// </summary>
		private HKeyForm m_HardKeyForm;

		/// <summary>
		/// Contructor, input Form parent form
		/// </summary>
		public HardKeyMessageWindow(HKeyForm form)
		{
			// Keeps the owning form so that hot key messages can be forwarded to it.
			m_HardKeyForm = form;

		}
		/// <summary>
		/// handle key messages and updates the parent form graphic user interface
		/// </summary>
		/// <param name="msg"> windows message</param>
		protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message msg)
		{
			if (msg.Msg == HardKeyMessageWindow.WM_HOTKEY)
			{
				// WParam carries the hot key id; RegisterRecordKey uses each key code as its id,
				// so a press of key 193 arrives here as 193.
				m_HardKeyForm.ButtonPressed(msg.WParam.ToInt32()) ;
			}
			else
			{
				// All other messages get the default MessageWindow handling.
				base.WndProc(ref msg);
			}
		}
	}
}
