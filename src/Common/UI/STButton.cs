/*
 * Restyles a Resco image button to match the application theme whenever its enabled state changes.
 * The constructor and the Enabled setter both call UpdateButtonStyle. That method reads the
 * current state and runs one of two helpers, which set colors, font, gradients and layout values
 * on the base control. Because Enabled hides the base property rather than overriding it, setting
 * it through a reference typed as the base class skips the restyle, so UpdateButtonStyle must then
 * be called directly.
 */
using Resco.Controls.OutlookControls;


namespace StockTaker.Common.UI
{
	/// <summary>
	/// Control that looks like a HTC button within the StockTaking application.
	/// The main purpose of this class is to handle better theming.
	/// </summary>
	public class STButton : Resco.Controls.OutlookControls.ImageButton
	{
		/// <summary>
		/// Cast to ImageButton.ButtonType in both helpers, so enabled and disabled buttons share
		/// one button type.
		/// </summary>
		private const int DefaultButtonStyle = 1;

		public STButton()
		{
			this.UpdateButtonStyle();
		}

		/// <summary>
		/// Routes Text to the base TextDefault value instead of the base Text storage.
		/// </summary>
		public override string Text
		{
			get
			{
				return base.TextDefault;
			}
			set
			{
				base.TextDefault = value;
			}
		}

		public new bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				// The base value is set first because UpdateButtonStyle reads Enabled back to
				// choose the style.
				base.Enabled = value;
				this.UpdateButtonStyle();
			}
		}

		public void UpdateButtonStyle()
		{
			if (this.Enabled)
			{
				SetStyeEnabled();
			}
			else
			{
				SetStyleDisabled();
			}
		}

		#region Helper methods

		private void SetStyeEnabled()
		{
			this.BackColor = System.Drawing.Color.PowderBlue;
			base.BorderColor = System.Drawing.Color.SteelBlue;
			base.ButtonStyle = (Resco.Controls.OutlookControls.ImageButton.ButtonType)DefaultButtonStyle;
			base.Checked = false;
			base.FocusedColor = System.Drawing.Color.DimGray;
			this.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.ForeColor = System.Drawing.Color.White;
			base.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(65, 166, 201), System.Drawing.Color.FromArgb(114, 210, 255), Resco.Controls.OutlookControls.FillDirection.TopToBottom);
			// The pressed gradient swaps the two normal colors, so a press flips the shading from
			// top to bottom.
			base.GradientColorsPressed = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.FromArgb(114, 210, 255), System.Drawing.Color.FromArgb(65, 166, 201), Resco.Controls.OutlookControls.FillDirection.TopToBottom);
			base.ImageLocation = new System.Drawing.Point(-1, -1);
			base.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			base.PressedBackColor = System.Drawing.Color.PowderBlue;
			base.PressedBorderColor = System.Drawing.Color.SteelBlue;
			base.TextLocation = new System.Drawing.Point(-1, -1);
			base.VistaButtonInflate = new System.Drawing.Size(-2, -2);
		}

		/// <summary>
		/// Differs from the enabled style only in back, border and fore colors and the normal
		/// gradient. GradientColorsPressed is not set here, so it keeps its last value, such as the
		/// enabled one.
		/// </summary>
		private void SetStyleDisabled()
		{
			this.BackColor = System.Drawing.Color.Black;
			base.BorderColor = System.Drawing.Color.Black;
			base.ButtonStyle = (Resco.Controls.OutlookControls.ImageButton.ButtonType)DefaultButtonStyle;
			base.Checked = false;
			base.FocusedColor = System.Drawing.Color.DimGray;
			this.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.ForeColor = System.Drawing.Color.DimGray;
			base.GradientColors = new Resco.Controls.OutlookControls.GradientColor(System.Drawing.Color.WhiteSmoke, System.Drawing.Color.DarkGray, Resco.Controls.OutlookControls.FillDirection.TopToBottom);
			base.ImageLocation = new System.Drawing.Point(-1, -1);
			base.MaxStretchImageSize = new System.Drawing.Size(-1, -1);
			base.PressedBackColor = System.Drawing.Color.PowderBlue;
			base.PressedBorderColor = System.Drawing.Color.SteelBlue;
			base.TextLocation = new System.Drawing.Point(-1, -1);
			base.VistaButtonInflate = new System.Drawing.Size(-2, -2);
		}

		#endregion
	}
}
