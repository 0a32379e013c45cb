// Stand-in for the Windows Mobile device's own APIs (Microsoft.WindowsMobile.Status and
// Microsoft.WindowsMobile.PocketOutlook), which exist only on the device. It holds the members
// that About calls and no more: the owner name comes from OWNER_NAME, the mail accounts from
// POCKETOUTLOOK_ACCOUNTS (names separated by ';'), and the compose form is written to standard
// output.
using System;
using System.Collections.Generic;

namespace Microsoft.WindowsMobile.Status
{
	public static class SystemState
	{
		public static string OwnerName
		{
			get { return Environment.GetEnvironmentVariable("OWNER_NAME") ?? string.Empty; }
		}
	}
}

namespace Microsoft.WindowsMobile.PocketOutlook
{
	public class Account
	{
		public string Name;
	}

	public class Recipient
	{
		public string Address;

		public Recipient(string address)
		{
			Address = address;
		}
	}

	public class EmailMessage
	{
		public List<Recipient> To = new List<Recipient>();
		public string Subject;
		public string BodyText;
	}

	public class OutlookSession : IDisposable
	{
		public List<Account> EmailAccounts = new List<Account>();

		public OutlookSession()
		{
			string names = Environment.GetEnvironmentVariable("POCKETOUTLOOK_ACCOUNTS") ?? string.Empty;
			foreach (string name in names.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				EmailAccounts.Add(new Account { Name = name });
			}
		}

		// The device's session holds native resources; this one holds none.
		public void Dispose()
		{
		}
	}

	public static class MessagingApplication
	{
		public static void DisplayComposeForm(Account account, EmailMessage message)
		{
			Console.WriteLine("Account: " + account.Name);
			foreach (Recipient recipient in message.To)
			{
				Console.WriteLine("To: " + recipient.Address);
			}
			Console.WriteLine("Subject: " + message.Subject);
			Console.WriteLine("Body: " + message.BodyText);
		}
	}
}
