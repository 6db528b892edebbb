namespace StockTaker
{
    public enum eCSIDL
    {
        CSIDL_DESKTOP = 0x0000,

        CSIDL_PROGRAMS = 0x0002,

        CSIDL_PERSONAL = 0x0005,
        CSIDL_FAVORITES_GRYPHON = 0x0006, // Aliased to CSIDL_FAVORITES on CE, left here for source compatibility.

        CSIDL_STARTUP = 0x0007,        // All Users\Programs\Startup

        CSIDL_STARTMENU = 0x000b,      // %WINDIR%\Start Menu

        CSIDL_FONTS = 0x0014,  // windows\fonts

        CSIDL_FAVORITES = 0x0016,
    }
}
