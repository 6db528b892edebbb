// Stand-in for the program's web service (HhWebServices), a server that can't be had. Each operation
// does its work on the plain files of the data folder and keeps what is uploaded in the uploads folder:
//   Data/Facilities.txt                 one "ID|Description" line per facility
//   Data/<facility>/Schedules.txt       "ScheduleId|DayOfWeek|Description|MNEM1,MNEM2,..."
//   Data/<facility>/StockLists/*        stock-list extract files of 80-byte records (Inventory.cs layout)
//   Data/<facility>/Users.txt           "UserId|FirstName|LastName"
//   Data/<facility>/Inventories.txt     one inventory name per line
//   Data/<facility>/NPR/*               NPR files of comma-separated 10-field lines (NprMgr.cs layout)
//   Uploads/<facility>/Transmissions/<name>, Uploads/<facility>/Users.txt,
//   Uploads/<facility>/Deliveries/*.xml, Uploads/<facility>/NPR/ (the waiting NPR files: copied from
//   the data folder the first time they are asked for, and removed as they are handed out).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace StockTaker.WebServiceStub
{
	public class StubFolders
	{
		public string DataDir { get; }
		public string UploadsDir { get; }

		public StubFolders(string szDataDir, string szUploadsDir)
		{
			DataDir = Path.GetFullPath(szDataDir);
			UploadsDir = Path.GetFullPath(szUploadsDir);
		}
	}

	public class HhWebServicesStub : IHhWebServices
	{
		private const char k_FieldDelimiter = '|';
		private const char k_NPRDelimiter = ',';
		private const char k_MnemonicDelimiter = ',';
		private const string k_FacilitiesFile = "Facilities.txt";
		private const string k_SchedulesFile = "Schedules.txt";
		private const string k_UsersFile = "Users.txt";
		private const string k_InventoriesFile = "Inventories.txt";
		private const string k_StockListsDir = "StockLists";
		private const string k_NprDir = "NPR";
		private const string k_TransmissionsDir = "Transmissions";
		private const string k_DeliveriesDir = "Deliveries";

		private static readonly object m_Padlock = new object();
		private readonly StubFolders m_Folders;

		public HhWebServicesStub(StubFolders folders)
		{
			m_Folders = folders;
		}

		public void UploadTransmission(char[] szTransmission, string szHealthFacilityID, string szFileName)
		{
			string dir = Path.Combine(UploadsDir(szHealthFacilityID), k_TransmissionsDir);
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, SafeFileName(szFileName)), new string(szTransmission ?? new char[0]));
		}

		public bool DeleteTransmission(string szHealthFacilityID, string szFileName)
		{
			string path = Path.Combine(UploadsDir(szHealthFacilityID), k_TransmissionsDir, SafeFileName(szFileName));
			if (!File.Exists(path))
				return false;
			File.Delete(path);
			return true;
		}

		public InventoryCollection DownloadStockList(StockListFile slf, string szHealthFacilityID)
		{
			InventoryCollection inventories = new InventoryCollection();
			if (slf == null || slf.MnemonicRefs == null)
				return inventories;

			string fileName = Path.GetFileName(slf.FileName ?? "");
			string path = Path.Combine(DataDir(szHealthFacilityID), k_StockListsDir, fileName);
			if (!File.Exists(path))
				throw new Exception("Stock list file " + fileName + " does not exist for facility " + szHealthFacilityID);
			byte[] data = File.ReadAllBytes(path);
			if (ReadMnemonicRefs(data) == null)
				throw new Exception("Stock list file " + fileName + " is not a valid stock list file");

			foreach (MnemonicRefPoint refPoint in slf.MnemonicRefs)
			{
				string mnemonic = refPoint.Mnemonic.Trim();
				long offset = refPoint.Offset;
				if (offset < 0 || offset >= data.Length || offset % Inventory.RecordSize != 0 ||
					Field(data, offset, Inventory.ListStart, Inventory.ListSize) != mnemonic)
				{
					throw new Exception("Stock list " + mnemonic + " does not start at offset " + offset + " of " + fileName);
				}

				StockItemCollection items = new StockItemCollection();
				string inventoryMnemonic = Field(data, offset, Inventory.InventoryStart, Inventory.InventorySize);
				for (long pos = offset; pos < data.Length && Field(data, pos, Inventory.ListStart, Inventory.ListSize) == mnemonic; pos += Inventory.RecordSize)
				{
					StockItem item = new StockItem();
					item.Location = Field(data, pos, Inventory.LocationStart, Inventory.LocationSize);
					item.Description = Field(data, pos, Inventory.DescriptionStart, Inventory.DescriptionSize);
					item.SmallestUnit = Field(data, pos, Inventory.SmallestUnitStart, Inventory.SmallestUnitSize);
					item.StockNumber = Field(data, pos, Inventory.StockNumberStart, Inventory.StockNumberSize);
					item.QuantityOnHand = -1;
					items.Add(item);
				}
				inventories.Add(new Inventory(items, mnemonic, inventoryMnemonic));
			}
			return inventories;
		}

		public DaySchedsCollection DownloadSchedDetails(DayOfWeek[] dayOfWeek, string szHealthFacilityID)
		{
			DaySchedsCollection daySchedules = new DaySchedsCollection();
			string[][] schedules = ReadSchedules(szHealthFacilityID);
			foreach (DayOfWeek day in dayOfWeek ?? new DayOfWeek[0])
			{
				DaySchedules daySched = new DaySchedules();
				daySched.WeekDay = day;
				foreach (string[] schedule in schedules)
				{
					if ((DayOfWeek)Enum.Parse(typeof(DayOfWeek), schedule[1], true) == day)
					{
						ScheduleDetails details = new ScheduleDetails();
						details.ScheduleId = Convert.ToInt64(schedule[0]);
						details.Description = schedule[2];
						daySched.Details.Add(details);
					}
				}
				daySchedules.Add(daySched);
			}
			return daySchedules;
		}

		public MnemonicCollection DownloadSchedule(long schduleId, string szHealthFacilityID)
		{
			foreach (string[] schedule in ReadSchedules(szHealthFacilityID))
			{
				if (Convert.ToInt64(schedule[0]) == schduleId)
				{
					MnemonicCollection mnemonics = new MnemonicCollection();
					foreach (string mnemonic in schedule[3].Split(k_MnemonicDelimiter))
					{
						if (mnemonic.Trim().Length > 0)
							mnemonics.Add(mnemonic.Trim());
					}
					return mnemonics;
				}
			}
			throw new Exception("Schedule " + schduleId + " does not exist for facility " + szHealthFacilityID);
		}

		public string[] DownloadFacilityDetails()
		{
			return ReadLines(Path.Combine(m_Folders.DataDir, k_FacilitiesFile));
		}

		public SpecificMnems DownloadSpecificInventoryMnemonics(string szHealthFacilityID, MnemonicCollection mnemonics)
		{
			List<string> invalidFiles = new List<string>();
			SLFCollection slfs = ReadStockListFiles(szHealthFacilityID, invalidFiles);
			SLFCollection found = new SLFCollection();
			MnemonicCollection missing = new MnemonicCollection();

			foreach (string mnemonic in mnemonics ?? new MnemonicCollection())
			{
				if (!slfs.Contains(mnemonic))
					missing.Add(mnemonic);
			}
			foreach (StockListFile slf in slfs)
			{
				MnemRefPointCollection refs = new MnemRefPointCollection();
				foreach (MnemonicRefPoint refPoint in slf.MnemonicRefs)
				{
					if (mnemonics != null && mnemonics.Cast<string>().Any(m => m.Trim() == refPoint.Mnemonic))
						refs.Add(refPoint);
				}
				if (refs.Count > 0)
					found.Add(new StockListFile(slf.FileName, refs));
			}
			return new SpecificMnems(invalidFiles.ToArray(), missing, found);
		}

		public SLFCollection DownloadAllInventoryMnemonics(string szHealthFacilityID, ref string[] invalidFiles)
		{
			List<string> invalid = new List<string>();
			SLFCollection slfs = ReadStockListFiles(szHealthFacilityID, invalid);
			invalidFiles = invalid.ToArray();
			return slfs;
		}

		public UserCollection DownloadUsers(string szFacilityID)
		{
			UserCollection users = new UserCollection();
			lock (m_Padlock)
			{
				foreach (string[] user in ReadUsers(szFacilityID))
					users.Add(new StUser(user[1], user[2], Convert.ToInt32(user[0])));
			}
			return users;
		}

		public StUser UploadUser(string szFirstName, string szLastName, string szFacilityID)
		{
			lock (m_Padlock)
			{
				int userId = 1;
				foreach (string[] user in ReadUsers(szFacilityID))
					userId = Math.Max(userId, Convert.ToInt32(user[0]) + 1);

				string dir = UploadsDir(szFacilityID);
				Directory.CreateDirectory(dir);
				File.AppendAllText(Path.Combine(dir, k_UsersFile),
					userId.ToString() + k_FieldDelimiter + szFirstName.Trim() + k_FieldDelimiter + szLastName.Trim() + "\r\n");
				return new StUser(szFirstName, szLastName, userId);
			}
		}

		public string[] DownloadNPRs(string szFacilityID, ref string[] invalidNPRNames, ref string[] undeletedNPRs)
		{
			List<string> lines = new List<string>();
			List<string> invalid = new List<string>();
			List<string> undeleted = new List<string>();

			lock (m_Padlock)
			{
				string queueDir = Path.Combine(UploadsDir(szFacilityID), k_NprDir);
				if (!Directory.Exists(queueDir))
				{
					// The facility's NPR files wait here until they are handed out
					Directory.CreateDirectory(queueDir);
					string dataDir = Path.Combine(DataDir(szFacilityID), k_NprDir);
					if (Directory.Exists(dataDir))
					{
						foreach (string file in Directory.GetFiles(dataDir))
							File.Copy(file, Path.Combine(queueDir, Path.GetFileName(file)));
					}
				}

				foreach (string file in SortedFiles(queueDir))
				{
					string[] nprLines = ReadLines(file);
					if (!nprLines.All(IsValidNprLine))
					{
						invalid.Add(Path.GetFileName(file));
						continue;
					}
					lines.AddRange(nprLines);
					try
					{
						File.Delete(file);
					}
					catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
					{
						undeleted.Add(Path.GetFileName(file));
					}
				}
			}

			invalidNPRNames = invalid.ToArray();
			undeletedNPRs = undeleted.ToArray();
			return lines.ToArray();
		}

		public bool UploadDeliveries(DataSet dsDeliveries, string szFacilityID)
		{
			if (dsDeliveries == null)
				return false;

			string dir = Path.Combine(UploadsDir(szFacilityID), k_DeliveriesDir);
			Directory.CreateDirectory(dir);
			lock (m_Padlock)
			{
				string path = Path.Combine(dir, "Deliveries-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".xml");
				dsDeliveries.WriteXml(path, XmlWriteMode.WriteSchema);
			}
			return true;
		}

		public string[] DownloadInventoryDetails(string szFacilityID)
		{
			return ReadLines(Path.Combine(DataDir(szFacilityID), k_InventoriesFile));
		}

		private string DataDir(string szFacilityID)
		{
			return Path.Combine(m_Folders.DataDir, SafeFileName(szFacilityID));
		}

		private string UploadsDir(string szFacilityID)
		{
			return Path.Combine(m_Folders.UploadsDir, SafeFileName(szFacilityID));
		}

		// A name given by the program used as one file or folder name inside the stand-in's folders
		private static string SafeFileName(string szName)
		{
			StringBuilder name = new StringBuilder(szName ?? "");
			foreach (char c in Path.GetInvalidFileNameChars())
				name.Replace(c, '_');
			string result = name.ToString();
			return (result.Length == 0 || result == "." || result == "..") ? "_" : result;
		}

		// The non-blank lines of a file, trimmed; none when the file does not exist
		private static string[] ReadLines(string szPath)
		{
			if (!File.Exists(szPath))
				return new string[0];
			return File.ReadAllLines(szPath).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
		}

		private static string[] SortedFiles(string szDir)
		{
			if (!Directory.Exists(szDir))
				return new string[0];
			string[] files = Directory.GetFiles(szDir);
			Array.Sort(files, StringComparer.Ordinal);
			return files;
		}

		// Schedules of the facility: { id, day, description, mnemonics }
		private string[][] ReadSchedules(string szFacilityID)
		{
			return ReadLines(Path.Combine(DataDir(szFacilityID), k_SchedulesFile))
				.Select(l => l.Split(k_FieldDelimiter).Select(f => f.Trim()).ToArray())
				.ToArray();
		}

		// Users of the facility, shipped and uploaded: { id, first name, last name }
		private List<string[]> ReadUsers(string szFacilityID)
		{
			List<string[]> users = new List<string[]>();
			foreach (string file in new string[] { Path.Combine(DataDir(szFacilityID), k_UsersFile), Path.Combine(UploadsDir(szFacilityID), k_UsersFile) })
			{
				foreach (string line in ReadLines(file))
					users.Add(line.Split(k_FieldDelimiter).Select(f => f.Trim()).ToArray());
			}
			return users;
		}

		// The facility's valid stock-list files with their mnemonics; the names of the others go to invalidFiles
		private SLFCollection ReadStockListFiles(string szFacilityID, List<string> invalidFiles)
		{
			SLFCollection slfs = new SLFCollection();
			foreach (string file in SortedFiles(Path.Combine(DataDir(szFacilityID), k_StockListsDir)))
			{
				MnemRefPointCollection refs = ReadMnemonicRefs(File.ReadAllBytes(file));
				if (refs == null)
					invalidFiles.Add(Path.GetFileName(file));
				else
					slfs.Add(new StockListFile(Path.GetFileName(file), refs));
			}
			return slfs;
		}

		// Each stock list of a file with the byte offset of its first record, or null when the file is
		// not a valid stock-list file: records of exactly Inventory.RecordSize bytes ending in CRLF, each
		// with a list mnemonic and a stock number, the records of one list together.
		private static MnemRefPointCollection ReadMnemonicRefs(byte[] data)
		{
			MnemRefPointCollection refs = new MnemRefPointCollection();
			int size = Inventory.RecordSize;
			string lastMnemonic = null;

			if (data.Length == 0 || data.Length % size != 0)
				return null;
			for (long pos = 0; pos < data.Length; pos += size)
			{
				for (int i = 0; i < size - 2; i++)
				{
					if (data[pos + i] == '\r' || data[pos + i] == '\n')
						return null;
				}
				if (data[pos + size - 2] != '\r' || data[pos + size - 1] != '\n')
					return null;

				string mnemonic = Field(data, pos, Inventory.ListStart, Inventory.ListSize);
				if (mnemonic.Length == 0 || Field(data, pos, Inventory.StockNumberStart, Inventory.StockNumberSize).Length == 0)
					return null;
				if (mnemonic != lastMnemonic)
				{
					if (refs.Contains(mnemonic))
						return null;
					refs.Add(new MnemonicRefPoint(mnemonic, pos));
					lastMnemonic = mnemonic;
				}
			}
			return refs;
		}

		private static string Field(byte[] data, long recordStart, int fieldStart, int fieldSize)
		{
			return Encoding.ASCII.GetString(data, (int)recordStart + fieldStart, fieldSize).Trim();
		}

		// An NPR line: the 10 fields that NprMgr's index enums name, each within NprMgr's lengths, the
		// PO and department ids and the quantity in digits.
		private static bool IsValidNprLine(string szLine)
		{
			string[] fields = szLine.Split(k_NPRDelimiter);
			if (fields.Length != NprMgr.NPR_FIELD_COUNT)
				return false;

			string poId = fields[(int)NprMgr.DeptPOIndexType.POIdIndex];
			string deptId = fields[(int)NprMgr.DeptPOIndexType.DeptIdIndex];
			string quantity = fields[(int)NprMgr.LineItemIndexType.QuantityIndex];
			return IsDigits(poId, NprMgr.DP_PO_ID_LEN) &&
				IsDigits(deptId, NprMgr.DT_ID_LEN) &&
				IsDigits(quantity, NprMgr.LI_QTY_LEN) &&
				Fits(fields[(int)NprMgr.DeptIndexType.DeptNameIndex], NprMgr.DT_NAME_LEN) &&
				Fits(fields[(int)NprMgr.LineItemIndexType.ItemDescIndex], NprMgr.LI_DESC_LEN) &&
				Fits(fields[(int)NprMgr.LineItemIndexType.ItemNoIndex], NprMgr.LI_ITEM_NO_LEN) &&
				Fits(fields[(int)NprMgr.LineItemIndexType.UnitIndex], NprMgr.LI_UNIT_LEN) &&
				Fits(fields[(int)NprMgr.LineItemIndexType.VendCatNoIndex], NprMgr.LI_VEND_CAT_LEN) &&
				Fits(fields[(int)NprMgr.LineItemIndexType.LineNoIndex], NprMgr.LI_LINE_NO_LEN) &&
				fields[(int)NprMgr.LineItemIndexType.TxnUrnIndex].Length > 0;
		}

		private static bool IsDigits(string szValue, int maxLength)
		{
			return Fits(szValue, maxLength) && szValue.All(char.IsDigit);
		}

		private static bool Fits(string szValue, int maxLength)
		{
			return szValue.Length > 0 && szValue.Length <= maxLength;
		}
	}
}
