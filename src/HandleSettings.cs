/*
 * Keeps the program's settings in one typed row and stores them as DataSet XML under the current
 * user's application-data folder. LoadSettings builds a new DataSet with one SettingsTable, fills
 * it from the file if there is one, makes sure a row exists and decrypts PWord in place. xRow is
 * therefore null until LoadSettings has run, and SaveSettings needs it. SaveSettings encrypts
 * PWord only in a copy of the DataSet, so xRow keeps the plain value for the rest of the session.
 */
using System;
using System.Data;
using System.IO;

namespace mshtml_automation_demo
{
	/// <summary>
	/// Loads and saves the settings as a DataSet's XML in the user's application-data folder.
	/// Before the first save xRow holds only nulls. The file keeps PWord encrypted by
	/// EncryptionEngine; xRow holds it plain.
	/// </summary>
	public class HandleSettings
	{
		/// <summary>
		/// Load and save pass these six values to EncryptionEngine in the same order; keep both
		/// calls matched when changing any of them.
		/// </summary>
		private const string PassPhrase = "Adsense-Alert pass phrase";
		private const string SaltValue = "Adsense-Alert salt";
		private const string HashAlgorithm = "SHA1";
		private const int PasswordIterations = 2;
		private const string InitVector = "@1B2c3D4e5F6g7H8";
		private const int KeySize = 256;

		/// <summary>
		/// Replaced by each LoadSettings call with the first row of a newly built DataSet, so any
		/// row reference taken earlier goes stale.
		/// </summary>
		public SettingsRow xRow;

		/// <summary>
		/// Recomputed on each read. SaveSettings creates the subfolder, while LoadSettings reads
		/// the file only if it exists.
		/// </summary>
		private static string FileName
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Adsense-Alert", "Settings.xml"); }
		}

		public void LoadSettings()
		{
			DataSet xSet = new DataSet("AdsenseAlert");
			SettingsTable xTable = new SettingsTable();
			xSet.Tables.Add(xTable);
			if (File.Exists(FileName))
			{
				// IgnoreSchema reads into the columns SettingsTable already defines and drops
				// elements that match none of them, so fields absent from the file stay null.
				xSet.ReadXml(FileName, XmlReadMode.IgnoreSchema);
			}
			// A missing file, or one with no Settings rows, would leave row 0 absent; the blank
			// row starts with every column null.
			if (xTable.Rows.Count == 0)
			{
				xTable.Rows.Add(xTable.NewRow());
			}
			// Only the first row is used. Any further rows from the file remain in the table and
			// are written back by SaveSettings.
			xRow = (SettingsRow)xTable.Rows[0];
			if (!xRow.IsPWordNull())
			{
				xRow.PWord = EncryptionEngine.Decrypt(xRow.PWord, PassPhrase, SaltValue, HashAlgorithm, PasswordIterations, InitVector, KeySize);
			}
		}

		public void SaveSettings()
		{
			// Copy clones schema and rows in order, so row 0 of the copy matches xRow and can take
			// the encrypted password.
			DataSet xSet = xRow.Table.DataSet.Copy();
			if (!xRow.IsPWordNull())
			{
				xSet.Tables[0].Rows[0]["PWord"] = EncryptionEngine.Encrypt(xRow.PWord, PassPhrase, SaltValue, HashAlgorithm, PasswordIterations, InitVector, KeySize);
			}
			// Has no effect if the folder already exists; on first save WriteXml needs it.
			Directory.CreateDirectory(Path.GetDirectoryName(FileName));
			// The default mode writes data without a schema, matching the IgnoreSchema read, and
			// replaces the whole file.
			xSet.WriteXml(FileName);
		}
	}

	/// <summary>
	/// The one table of the settings: text columns and, for the flags, bool columns.
	/// </summary>
	public class SettingsTable : DataTable
	{
		/// <summary>
		/// Creates 5 text columns plus TakePart, then Goal, Sound, Popup and Email for 1 to 5,
		/// giving 26 columns. frmEditSettings and SettingsRow find these by exact name.
		/// </summary>
		public SettingsTable() : base("Settings")
		{
			foreach (string column in new string[] { "FName", "PWord", "EmailAlert", "YourURL", "YourLinkText" })
			{
				Columns.Add(column, typeof(string));
			}
			Columns.Add("TakePart", typeof(bool));
			for (int x = 1; x <= 5; x++)
			{
				Columns.Add("Goal" + x, typeof(string));
				Columns.Add("Sound" + x, typeof(string));
				Columns.Add("Popup" + x, typeof(bool));
				Columns.Add("Email" + x, typeof(bool));
			}
		}

		/// <summary>
		/// Together with NewRowFromBuilder, this makes NewRow and ReadXml create SettingsRow
		/// objects, so the cast in LoadSettings holds.
		/// </summary>
		protected override Type GetRowType()
		{
			return typeof(SettingsRow);
		}

		protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
		{
			return new SettingsRow(builder);
		}
	}

	/// <summary>
	/// Typed access to the settings row. Reading a null value through a property throws a
	/// StrongTypingException, so callers check the matching Is...Null first.
	/// </summary>
	public class SettingsRow : DataRow
	{
		internal SettingsRow(DataRowBuilder builder) : base(builder) { }

		/// <summary>
		/// A null column raises StrongTypingException naming the column. Otherwise the stored
		/// object is cast straight to T.
		/// </summary>
		private T Get<T>(string column)
		{
			if (IsNull(column))
			{
				throw new StrongTypingException("The value for column '" + column + "' in table 'Settings' is DBNull.", null);
			}
			return (T)this[column];
		}

		public string FName { get { return Get<string>("FName"); } set { this["FName"] = value; } }
		public string PWord { get { return Get<string>("PWord"); } set { this["PWord"] = value; } }
		public string EmailAlert { get { return Get<string>("EmailAlert"); } set { this["EmailAlert"] = value; } }
		public string YourURL { get { return Get<string>("YourURL"); } set { this["YourURL"] = value; } }
		public string YourLinkText { get { return Get<string>("YourLinkText"); } set { this["YourLinkText"] = value; } }
		public bool TakePart { get { return Get<bool>("TakePart"); } set { this["TakePart"] = value; } }
		public string Goal1 { get { return Get<string>("Goal1"); } set { this["Goal1"] = value; } }
		public string Goal2 { get { return Get<string>("Goal2"); } set { this["Goal2"] = value; } }
		public string Goal3 { get { return Get<string>("Goal3"); } set { this["Goal3"] = value; } }
		public string Goal4 { get { return Get<string>("Goal4"); } set { this["Goal4"] = value; } }
		public string Goal5 { get { return Get<string>("Goal5"); } set { this["Goal5"] = value; } }
		public string Sound1 { get { return Get<string>("Sound1"); } set { this["Sound1"] = value; } }
		public string Sound2 { get { return Get<string>("Sound2"); } set { this["Sound2"] = value; } }
		public string Sound3 { get { return Get<string>("Sound3"); } set { this["Sound3"] = value; } }
		public string Sound4 { get { return Get<string>("Sound4"); } set { this["Sound4"] = value; } }
		public string Sound5 { get { return Get<string>("Sound5"); } set { this["Sound5"] = value; } }
		public bool Popup1 { get { return Get<bool>("Popup1"); } set { this["Popup1"] = value; } }
		public bool Popup2 { get { return Get<bool>("Popup2"); } set { this["Popup2"] = value; } }
		public bool Popup3 { get { return Get<bool>("Popup3"); } set { this["Popup3"] = value; } }
		public bool Popup4 { get { return Get<bool>("Popup4"); } set { this["Popup4"] = value; } }
		public bool Popup5 { get { return Get<bool>("Popup5"); } set { this["Popup5"] = value; } }
		public bool Email1 { get { return Get<bool>("Email1"); } set { this["Email1"] = value; } }
		public bool Email2 { get { return Get<bool>("Email2"); } set { this["Email2"] = value; } }
		public bool Email3 { get { return Get<bool>("Email3"); } set { this["Email3"] = value; } }
		public bool Email4 { get { return Get<bool>("Email4"); } set { this["Email4"] = value; } }
		public bool Email5 { get { return Get<bool>("Email5"); } set { this["Email5"] = value; } }

		/// <summary>
		/// There are null checks only for FName, PWord and the numbered columns. Test EmailAlert,
		/// YourURL, YourLinkText and TakePart with IsNull(column) before reading their properties.
		/// </summary>
		public bool IsFNameNull() { return IsNull("FName"); }
		public bool IsPWordNull() { return IsNull("PWord"); }
		public bool IsGoal1Null() { return IsNull("Goal1"); }
		public bool IsGoal2Null() { return IsNull("Goal2"); }
		public bool IsGoal3Null() { return IsNull("Goal3"); }
		public bool IsGoal4Null() { return IsNull("Goal4"); }
		public bool IsGoal5Null() { return IsNull("Goal5"); }
		public bool IsSound1Null() { return IsNull("Sound1"); }
		public bool IsSound2Null() { return IsNull("Sound2"); }
		public bool IsSound3Null() { return IsNull("Sound3"); }
		public bool IsSound4Null() { return IsNull("Sound4"); }
		public bool IsSound5Null() { return IsNull("Sound5"); }
		public bool IsPopup1Null() { return IsNull("Popup1"); }
		public bool IsPopup2Null() { return IsNull("Popup2"); }
		public bool IsPopup3Null() { return IsNull("Popup3"); }
		public bool IsPopup4Null() { return IsNull("Popup4"); }
		public bool IsPopup5Null() { return IsNull("Popup5"); }
		public bool IsEmail1Null() { return IsNull("Email1"); }
		public bool IsEmail2Null() { return IsNull("Email2"); }
		public bool IsEmail3Null() { return IsNull("Email3"); }
		public bool IsEmail4Null() { return IsNull("Email4"); }
		public bool IsEmail5Null() { return IsNull("Email5"); }
	}
}
