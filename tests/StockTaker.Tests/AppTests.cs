/*
 * Drives the main, settings, PIN, help and receiver screens and checks what they leave behind: the
 * texts gathered in Ui.Messages, anything in Ui.Errors, the key~value lines of TestEnv.IniFile and
 * the start-up shortcut. Each test first loads an ini that points at the shared fixture's Url.
 * Handlers for forms are set with Ui.OnShown before the click or Show that opens the form, and a
 * handler can set the next one, so the order of calls follows the order the screens appear.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using StockTaker;
using Xunit;

namespace StockTaker.Tests
{
	public class AppTests : IClassFixture<WebService>
	{
		// MONO_IOMAP maps the program's \Windows\StartUp\StockTaker.lnk here
		const string Shortcut = "/Windows/StartUp/StockTaker.lnk";
		/// <summary>
		/// Shared by every test in the class; only its Url is used, to fill the loaded ini.
		/// </summary>
		readonly WebService m_Ws;

		public AppTests(WebService ws)
		{
			m_Ws = ws;
		}

		/// <summary>
		/// Types the PIN and presses OK; 1234 closes the form with DialogResult.OK, while an empty
		/// or wrong PIN leaves it open with a message.
		/// </summary>
		static void EnterPin(AuthForm auth, string pin)
		{
			Ui.Ctl(auth, "txtPassword").Text = pin;
			Ui.Click(auth, "cmdOk");
		}

		/// <summary>
		/// Fills the fields that the settings test then looks for in the ini, including 4321 as the
		/// new admin PIN, and saves.
		/// </summary>
		static void SaveNewSettings(SettingsForm settings)
		{
			Ui.Ctl(settings, "txtUrl").Text = "http://127.0.0.1:8090/HhWebServices.asmx";
			Ui.Ctl(settings, "txtFilePrefix").Text = "HHT7";
			Ui.Get<ComboBox>(settings, "cboCache").SelectedItem = "TRUE";
			Ui.Ctl(settings, "txtPassword").Text = "4321";
			Ui.Click(settings, "cmdSave");
		}

		[Fact]
		public void SettingsAreSavedBehindTheAdminPinAndLoadedAgain()
		{
			TestEnv.LoadIni(m_Ws.Url);
			MainForm main = new MainForm();
			main.Show();
			// The settings handler is set only inside the PIN handler, so it waits for the
			// SettingsForm that the accepted PIN opens.
			Ui.OnShown<AuthForm>(auth =>
			{
				EnterPin(auth, "1234");
				Ui.OnShown<SettingsForm>(SaveNewSettings);
			});
			Ui.Get<MenuItem>(main, "mnuItmSettings").PerformClick();
			Assert.Empty(Ui.Messages);

			string[] ini = File.ReadAllLines(TestEnv.IniFile);
			Assert.Contains("WebServiceUrl~http://127.0.0.1:8090/HhWebServices.asmx", ini);
			Assert.Contains("HHTFilePrefix~HHT7", ini);
			Assert.Contains("CacheMode~TRUE", ini);
			Assert.Contains("AdminPw~4321", ini);
			// Every line's key must be distinct, so saving leaves no old line for a key beside the
			// new one.
			Assert.Equal(ini.Length, ini.Select(l => l.Split('~')[0]).Distinct().Count());
			// Reading the file back through IniMgr must succeed and give the saved cache mode and
			// prefix.
			Assert.True(IniMgr.Instance.LoadSettings(), ErrorHandler.Instance.ErrorMessage);
			Assert.True(IniMgr.Instance.CacheMode);
			Assert.Equal("HHT7", IniMgr.Instance.HHTFilePrefix);
			main.Close();
		}

		[Theory]
		[InlineData("txtUrl", "http://127.0.0.1:8090/HhWebServices", "IniMgrUrlPoorForm")]
		[InlineData("txtPassword", "12a", "IniMgrPwordErr")]
		[InlineData("txtLicence", "NOT-A-KEY", "IniMgrInvalidLicence")]
		[InlineData("txtHfId", "", "SetFrmHfIdReq")]
		public void SettingsRefuseAnInvalidValueWithItsMessage(string field, string value, string messageId)
		{
			// Each case sets one field to a value the form refuses: a URL without .asmx, a PIN
			// with a letter, a licence that is not a key, an empty txtHfId.
			TestEnv.LoadIni(m_Ws.Url);
			string before = File.ReadAllText(TestEnv.IniFile);
			SettingsForm settings = new SettingsForm(string.Empty, false);
			// The PIN handler is set before Show so the PIN asked for on showing the form is
			// answered.
			Ui.OnShown<AuthForm>(auth => EnterPin(auth, "1234"));
			settings.Show();
			Ui.Ctl(settings, field).Text = value;
			Ui.Click(settings, "cmdSave");
			// One message with the refusal's resource text; the form stays open and the ini is
			// unchanged to the byte.
			Assert.Contains(ResMgr.Instance.GetString(messageId), Ui.Messages.Single());
			Assert.False(settings.IsDisposed);
			Assert.Equal(before, File.ReadAllText(TestEnv.IniFile));
			settings.Close();
		}

		/// <summary>At the first start (no ini) Cancel on the PIN ends the program; from the menu it goes back to the main screen.</summary>
		[Fact]
		public void CancelOnThePinClosesSettings()
		{
			// With no ini, Main is called through reflection as it is static and not public;
			// cancelling the PIN gives the ini load error and leaves no SettingsForm.
			TestEnv.LoadIni(m_Ws.Url);
			File.Delete(TestEnv.IniFile);
			Ui.OnShown<AuthForm>(auth => Ui.Click(auth, "cmdCancel"));
			typeof(MainForm).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			Assert.StartsWith(ResMgr.Instance.GetString("MainFrmIniLoadErr"), Ui.Messages.Single());
			Assert.Null(Ui.Open<SettingsForm>());

			// With an ini in place, Cancel on the PIN from the menu closes settings and the main
			// screen stays.
			TestEnv.LoadIni(m_Ws.Url);
			MainForm main = new MainForm();
			main.Show();
			Ui.OnShown<AuthForm>(auth => Ui.Click(auth, "cmdCancel"));
			Ui.Get<MenuItem>(main, "mnuItmSettings").PerformClick();
			Ui.Until(() => Ui.Open<SettingsForm>() == null);
			Assert.False(main.IsDisposed);
			main.Close();
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void AdminPinRefusesEmptyAndWrongPins()
		{
			TestEnv.LoadIni(m_Ws.Url);
			AuthForm auth = new AuthForm(string.Empty);
			auth.Show();
			// The empty PIN and the wrong 9999 give two messages in that order, and the field is
			// emptied.
			EnterPin(auth, "");
			EnterPin(auth, "9999");
			Assert.Equal(new[] { ResMgr.Instance.GetString("AuthFrmNoPassword"), ResMgr.Instance.GetString("AuthFrmPwordIncorrect") }, Ui.Messages);
			Assert.Equal("", Ui.Ctl(auth, "txtPassword").Text);
			EnterPin(auth, "1234");
			Assert.Equal(DialogResult.OK, auth.DialogResult);
		}

		[Fact]
		public void HelpScreensOpenAndClose()
		{
			TestEnv.LoadIni(m_Ws.Url);
			MainForm main = new MainForm();
			main.Show();
			// The main help must show the resource text exactly; the receiver's help is only
			// checked for being non-empty.
			Ui.Get<MenuItem>(main, "mnuItmHelp").PerformClick();
			HelpForm help = Ui.WaitFor<HelpForm>();
			Assert.Equal(ResMgr.Instance.GetString("HelpFrmHelpText"), Ui.Ctl(help, "txtHelp").Text);
			Ui.Click(help, "cmdDone");
			Assert.True(help.IsDisposed);
			main.Close();

			ReceiverMain receiver = new ReceiverMain();
			receiver.Show();
			Ui.Get<MenuItem>(receiver, "mnuItmHelp").PerformClick();
			ReceiverHelp receiverHelp = Ui.WaitFor<ReceiverHelp>();
			Assert.NotEqual("", Ui.Ctl(receiverHelp, "txtHelp").Text);
			Ui.Click(receiverHelp, "cmdDone");
			Assert.True(receiverHelp.IsDisposed);
			receiver.Close();
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void KioskModeMakesTheStartUpShortcutAndExitAsksForThePin()
		{
			// The extra ini line turns kiosk mode on, and showing MainForm must create the
			// shortcut.
			TestEnv.LoadIni(m_Ws.Url, "KioskMode~True");
			MainForm main = new MainForm();
			main.Show();
			Assert.True(File.Exists(Shortcut));
			// A wrong PIN gives one message; Cancel then leaves the main screen open.
			Ui.OnShown<AuthForm>(auth =>
			{
				EnterPin(auth, "9999");
				Ui.Click(auth, "cmdCancel");
			});
			Ui.Get<MenuItem>(main, "mnuItmExit").PerformClick();
			Assert.Equal(ResMgr.Instance.GetString("AuthFrmPwordIncorrect"), Ui.Messages.Single());
			Assert.False(main.IsDisposed);

			Ui.OnShown<AuthForm>(auth => EnterPin(auth, "1234"));
			Ui.Get<MenuItem>(main, "mnuItmExit").PerformClick();
			Assert.True(main.IsDisposed);

			// Kiosk mode off: showing ReceiverMain removes the shortcut made above, and Exit
			// closes it with no PIN.
			TestEnv.LoadIni(m_Ws.Url, "KioskMode~False");
			ReceiverMain receiver = new ReceiverMain();
			receiver.Show();
			Assert.False(File.Exists(Shortcut));
			Ui.Get<MenuItem>(receiver, "mnuItmExit").PerformClick();
			Assert.True(receiver.IsDisposed);
		}

		[Fact]
		public void AKioskStartUpThatCannotBeSetAfterSettingsIsReported()
		{
			// Both main screens get the same check; after each is shown the shortcut is replaced
			// by a folder, so making it again fails.
			TestEnv.LoadIni(m_Ws.Url, "KioskMode~True");
			foreach (Func<Form> open in new Func<Form>[] { () => new MainForm(), () => new ReceiverMain() })
			{
				Form screen = open();
				screen.Show();
				// A folder stands where the shortcut goes: it cannot be made again
				File.Delete(Shortcut);
				Directory.CreateDirectory(Shortcut);
				try
				{
					// Even with the PIN cancelled, the failure is reported once as
					// MainFrmKisokSetupErr.
					Ui.OnShown<AuthForm>(auth => Ui.Click(auth, "cmdCancel"));
					Ui.Get<MenuItem>(screen, "mnuItmSettings").PerformClick();
				}
				finally
				{
					// The folder goes even if the click throws, so later tests can make the
					// shortcut file.
					Directory.Delete(Shortcut);
				}
				Assert.Equal(new[] { ResMgr.Instance.GetString("MainFrmKisokSetupErr") }, Ui.Messages);
				// Clearing keeps the next screen's check to its own single message.
				Ui.Messages.Clear();
				screen.Dispose();
			}
			Assert.Empty(Ui.Errors);
		}

		[Fact]
		public void EachMainScreenOpensTheOtherOnlyWhenThatComponentIsLicensed()
		{
			// With the loaded ini's components, the receiver's stock-take menu is disabled.
			TestEnv.LoadIni(m_Ws.Url);
			ReceiverMain receiver = new ReceiverMain();
			receiver.Show();
			Assert.False(Ui.Get<MenuItem>(receiver, "mnuStockTake").Enabled);
			receiver.Close();

			// Licensing both components enables each screen's menu for the other.
			IniMgr.Instance.Components.AddRange(new[] { ComponentType.STOCKTAKER, ComponentType.STOCKRECEIVER });
			IniMgr.Instance.StartComponent = ComponentType.STOCKTAKER;
			MainForm main = new MainForm();
			main.Show();
			Assert.True(Ui.Get<MenuItem>(main, "mnuItmStockReceiver").Enabled);
			Ui.Get<MenuItem>(main, "mnuItmSrStart").PerformClick();
			receiver = Ui.WaitFor<ReceiverMain>();
			Assert.True(Ui.Get<MenuItem>(receiver, "mnuStockTake").Enabled);
			// A child screen goes back to the start screen
			Ui.Get<MenuItem>(receiver, "mnuItemStStart").PerformClick();
			Assert.True(receiver.IsDisposed);
			Assert.False(main.IsDisposed);
			main.Close();
		}
	}
}
