/*
 * Builds the About form for a sample product, setting its key, title, icon, download CAB name and
 * name prefix, and runs that form as the application's main window.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SolbeVio.Tiers.Example
{
	/// <summary>
	/// The host program's part: a product shows its About dialog.
	/// </summary>
	public static class Program
	{
		public static About CreateAbout(string productName, string version, string licensePath)
		{
			byte[] key = { 0x3A, 0x91, 0x5C, 0x07, 0xE2, 0x48, 0xB6, 0x1D, 0x70, 0xC9, 0x25, 0x8E,
				0x53, 0xFA, 0x0B, 0x64, 0xD7, 0x12, 0xA8, 0x4F, 0x39, 0xE5, 0x86, 0x2C };
			About about = new About(productName, version, key, "928", licensePath);
			about.ProductTitle = "Sample";
			about.ProductImage = SystemIcons.Application.ToBitmap();
			about.ProductCAB = "Sample.CAB";
			about.prefix = "SMP-";
			return about;
		}

		[STAThread]
		static void Main()
		{
			// Application.StartupPath is the executable's directory, so the licence file is kept
			// beside the program.
			Application.Run(CreateAbout("Sample", "1.0.0", Path.Combine(Application.StartupPath, "Sample.lic")));
		}
	}
}
