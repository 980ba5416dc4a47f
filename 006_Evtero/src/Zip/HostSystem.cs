namespace Evtero.Zip
{
	// 4.4.2.2
	enum HostSystem
	{
		//file system (OS/FAT) of file origin
		MSDOS   = 0,
		Amiga   = 1,
		OpenVMS = 2,
		Unix    = 3,
		VM      = 4,
		AtariST = 5,
		OS2     = 6,
		Macintosh = 7,
		ZSystem = 8,
		//  Now depracated
		CPM     = 9,
		WindowsNT = 10,
		MVS = 11,
		VSE = 12,
		AcornRisc   = 13,
		VFAT    = 14,
		//  Used for .zipex and mainframe
		AlternateMVS = 15,
		BeOS = 16,
		Tandem = 17,
		OS400 = 18,
		OSX = 19,
		/// <summary>
		/// 99 is outside the host-system range because it marks AES encryption.
		/// </summary>
		WinZipAES = 99, // WinZip uses this to indicate AES encryption
	}
}
