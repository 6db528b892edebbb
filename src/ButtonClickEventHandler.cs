/*
 * Declares the delegate type for button click notifications, plus enums that number the
 * application's screens, keyboard modifier flags and hardware key codes.
 */
namespace StockTaker
{
	public delegate void ButtonClickEventHandler(object sender, ButtonClickEventArgs e);

	public enum FormType
	{
		Authenticate = 0,
		DnldAvailableMnemonics = 1,
		DnldFacilityDetails = 2,
		DnldInventories = 3,
		DnldSchedule = 4,
		DnldScheduleDetails = 5,
		DnldScheduleResults = 6,
		Help = 7,
		Main = 8,
		Quantity = 9,
		SelectCart = 10,
		SelectDay = 11,
		SelectInventory = 12,
		SelectItem = 13,
		SelectNewFacility = 14,
		SelectSchedule = 15,
		SelectSettings = 16,
		SelectTransaction = 17,
		TransactionComplete = 18,
		UploadTransmission = 19,
		/// <summary>
		/// NumForms equals the count of the screens above (0 through 19), so it can size per-form
		/// tables or bound loops.
		/// </summary>
		NumForms = 20
	}

	public enum KeyModifiers
	{
		None = 0,
		Alt = 1,
		Control = 2,
		Shift = 4,
		Windows = 8,
		/// <summary>
		/// Alt, Control, Shift and Windows are single-bit values that combine with bitwise OR;
		/// Modkeyup sits at a separate high bit (4096) so it cannot collide with them.
		/// </summary>
		Modkeyup = 4096
	}

    public enum KeysHardware
    {
                Hardware1 = 193,
                Hardware2 = 194,
                Hardware3 = 195,
                Hardware4 = 196,
                Hardware5 = 197
        }
}
