using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace SolbeVio.SoftwareLocker
{
	/// <summary>
	/// A product's licence: the licence file holds, encrypted with the TripleDES key, the serial
	/// that belongs to the name the product is registered to.
	/// </summary>
	public class TrialMaker
	{
		public enum RunTypes { Trial, Full }

		string name;
		string licensePath;
		string title;
		byte[] key;

		public TrialMaker(string name, string licensePath, string tripleDESKey, string title)
		{
			this.name = name;
			this.licensePath = licensePath;
			this.title = title;
			key = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(tripleDESKey));
		}

		public byte[] TripleDESKey { set { key = value; } }

		public bool CheckRegister()
		{
			try
			{
				return Encoding.UTF8.GetString(Crypt(File.ReadAllBytes(licensePath), false)) == Serial();
			}
			catch
			{
				// A missing, empty or foreign licence file throws on reading or decrypting; which
				// exception the decryption throws depends on the runtime.
				return false;
			}
		}

		public RunTypes ShowDialog()
		{
			using (RegisterForm form = new RegisterForm(this, name, title))
			{
				return form.ShowDialog() == DialogResult.OK ? RunTypes.Full : RunTypes.Trial;
			}
		}

		/// <summary>
		/// Saves the serial to the licence file when it belongs to the name; any other is refused
		/// and nothing is written.
		/// </summary>
		internal bool Register(string serial)
		{
			if (serial != Serial())
			{
				return false;
			}
			File.WriteAllBytes(licensePath, Crypt(Encoding.UTF8.GetBytes(serial), true));
			return true;
		}

		/// <summary>
		/// The serial that belongs to the name: the last block of the name encrypted with the key.
		/// </summary>
		string Serial()
		{
			byte[] code = Crypt(Encoding.UTF8.GetBytes(name), true);
			return BitConverter.ToString(code, code.Length - 8);
		}

		byte[] Crypt(byte[] data, bool encrypt)
		{
			using (TripleDES des = TripleDES.Create())
			{
				des.Key = key;
				des.IV = new byte[8];
				ICryptoTransform transform = encrypt ? des.CreateEncryptor() : des.CreateDecryptor();
				return transform.TransformFinalBlock(data, 0, data.Length);
			}
		}
	}
}
