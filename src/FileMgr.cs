using System;
using System.Data;
using System.IO;
using System.Xml;
using System.Reflection;

namespace StockTaker
{
	/// <summary>
	/// This singleton class manages all File I/O.
	/// </summary>
	public class FileMgr
	{
		//singleton instance of this class
		private static FileMgr m_Instance = null;

		//used in instantiating singletons
		private static readonly object m_Padlock = new object();

		// Relative folder for storing the Nephrology Patient Registry Database
		public const string NPR_FOLDER_NAME = "NPR_Data";

		private const string k_NprFileName = @"NprData.xml";

		//needed for all file I/O operations
		private const string k_TransmissionFileName = @"\Transmission.inv";
		private const string k_TractFileName = @"\Incomplete.txt";
		private const string k_CRLF = "\r\n";

		private const string k_TractType = "1";
		private const string k_InventoryRec = "2";
		private const string k_StockItemRec = "3";

		private const string k_FieldSeperator = "\t";

		private const int k_RecFieldLength = 5;
		private const int k_BatchFieldLength = 5;
		private const int k_MaxFileNameLength = 40;

		private const string k_TrmitHeader = "001";
        
		private const string k_InitInvHeader = "010";
		private const string k_InitInvRec = "011";

		private const string k_PhysInvHeader = "020";
		private const string k_PhysInvRec = "021";

		private const string k_ProExchangeHeader = "030";
		private const string k_ProExchangeRec = "031";

		private const string k_PtIssueHeader = "040";
		private const string k_PtIssueRec = "041";

		private const string k_DepIssueHeader = "050";
		private const string k_DepIssueRec = "051";

		private const string k_DepReturnHeader = "060";
		private const string k_DepReturnRec = "061";

		private const string k_InvRestockHeader = "070";
		private const string k_InvRestockRec = "071";

		private const string k_DetailTrailer = "990";
		private const string k_TrmitTrailer = "999";
        
		// Transmission Header Record
		private const int k_Fld1TrmitHeader = 3;
		private const int k_Fld2TrmitHeader = 1;
		private const int k_Fld3TrmitHeader = 8;
		private const int k_Fld4TrmitHeader = 20;
		private const int k_TrmitHrLen = 34;

		// Detail Header Record
		private const int k_Fld1DetailHeader = 3;
		private const int k_Fld2DeatailHeader = 1;
		private const int k_Fld3DetailHeader = 10;
		private const int k_Fld4DetailHeader = 8;
		private const int k_Fld5DetailHeader = 25;
		private const int k_Fld6DetailHeader = 10;
		private const int k_DetailHrLen = 59;

		// Detail Record
		private const int k_Fld1DetailRec = 3;
		private const int k_Fld2DetailRec = 1;
		private const int k_Fld3DetailRec = 10;
		private const int k_Fld4DetailRec = 10;
		private const int k_Fld5DetailRec = 10;
		private const int k_Fld6DetailRec = 15;
		private const int k_DetailRecLen = 51;

		// Detail Trailer Record
		private const int k_Fld1DetailTrailer = 3;
		private const int k_Fld2DetailTrailer = 1;
		private const int k_Fld3DetailTrailer = 6;
		private const int k_DetailTrailerLen = 12;

		// Transmission Trailer Record
		private const int k_Fld1TrmitTrailer = 3;
		private const int k_Fld2TrmitTrailer = 1;
		private const int k_Fld3TrmitTrailer = 6;
		private const int k_Fld4TrmitTrailer = 6;
		private const int k_TrmitTrailerLen = 18;

		#region Constructors

		public FileMgr()
		{

		}
		#endregion

		#region Instance Property

		public static FileMgr Instance
		{
			get
			{
				lock(m_Padlock)
				{
					if(m_Instance==null)
					{
						m_Instance = new FileMgr();
					}
					return m_Instance;
				}
			}
		}

		#endregion

		#region Methods

		public string IncompleteFileName
		{
			get { return k_TractFileName; }
		}

		public string TransmissionFileName
		{
			get { return k_TransmissionFileName; }
		}

		public string GetTransmissionFileName()
		{
			string filePath = "";
			string record = "";
			StreamReader sr = null;

			try
			{
				// Get the full file name used for the transmission file.
				filePath = IniMgr.Instance.InvFilePath + FileMgr.Instance.TransmissionFileName;

				// Setup the Streams to read and write records
				sr = new StreamReader( filePath, System.Text.Encoding.ASCII );

				record = sr.ReadLine();
				return record.Trim();
			}
            
			catch
			{
				throw;
			}

			finally
			{
				if ( sr != null )
					sr.Close();
			}
		}

		public bool PrepareTransmission( TransactionType transType )
		{
			bool success = true;

			try
			{
				switch (transType)
				{
					case TransactionType.Initialize:
						CreateBatchEntry( k_InitInvHeader, k_InitInvRec );
						break;

					case TransactionType.Physical:
						CreateBatchEntry( k_PhysInvHeader, k_PhysInvRec );
						break;

					case TransactionType.ProcessCart:
						CreateBatchEntry( k_ProExchangeHeader, k_ProExchangeRec );
						break;

					case TransactionType.DepartmentIssue:
						CreateBatchEntry( k_DepIssueHeader, k_DepIssueRec );
						break;

					case TransactionType.DepartmentReturn:
						CreateBatchEntry( k_DepReturnHeader, k_DepReturnRec );
						break;

					case TransactionType.InventoryRestockReq:
						CreateBatchEntry( k_InvRestockHeader, k_InvRestockRec );
						break;

					case TransactionType.PatientIssue:
						CreateBatchEntry( k_PtIssueHeader, k_PtIssueRec );
						break;

					default:
						throw( new Exception( "Unknown transaction type: " + transType ) );
				}
			}

			catch ( Exception ex )
			{			
				ErrorHandler.Instance.ErrorMessage = ex.Message;
				success = false;
			}

			return success;
		}

		public bool RecordPartial( TransactionType transType )
		{
			bool success = true;

			try
			{
				switch (transType)
				{
					case TransactionType.Initialize:
						CreateIncompleteTractFile( TransactionType.Initialize );
						break;

					case TransactionType.Physical:
						CreateIncompleteTractFile( TransactionType.Physical );
						break;

					case TransactionType.ProcessCart:
						CreateIncompleteTractFile( TransactionType.ProcessCart );
						break;

					case TransactionType.DepartmentIssue:
						CreateIncompleteTractFile( TransactionType.DepartmentIssue );
						break;

					case TransactionType.DepartmentReturn:
						CreateIncompleteTractFile( TransactionType.DepartmentReturn );
						break;

					case TransactionType.InventoryRestockReq:
						CreateIncompleteTractFile( TransactionType.InventoryRestockReq );
						break;

					case TransactionType.PatientIssue:
						CreateIncompleteTractFile( TransactionType.PatientIssue );
						break;

					default:
						throw( new Exception( "Unknown transaction type: " + transType ) );
				}
			}

			catch ( Exception ex )
			{			
				ErrorHandler.Instance.ErrorMessage = ex.Message;
				success = false;
			}

			return success;
		}

		public void LoadPartialTract()
		{
			string record = "";
			string[] record_split = null;
			Inventory tmpInv = null;
			StockItem item = null;
			int invCounter = 0;
			StreamReader sr = null;

			try
			{
				sr = new StreamReader( IniMgr.Instance.IncompleteTractPath + k_TractFileName );
				
				// read first file which is the type of transaction
				record = sr.ReadLine();
				record_split = record.Split( k_FieldSeperator.ToCharArray() );
				
				// set the current trantype to the one in the file
				StockListMgr.Instance.TransType = (TransactionType)Convert.ToInt32(record_split[1]);
				
				while ( sr.Peek() >= 0)
				{
					record = sr.ReadLine();
					record_split = record.Split( k_FieldSeperator.ToCharArray() );

					switch (record_split[0])
					{
						case k_InventoryRec:
	
							tmpInv = new Inventory();
							tmpInv.ListMnemonic = record_split[1];
							tmpInv.InventoryMnemonic = record_split[2];
							tmpInv.Uploaded = Convert.ToBoolean(record_split[3]);
							StockListMgr.Instance.Inventories.Add( tmpInv );
							invCounter++;
							break;

						case k_StockItemRec:

							if ( invCounter == 0 )
							{
								throw( new Exception( ResMgr.Instance.GetString("FlMgrPartCompleteCorrupt" )) );
							}

							item = new StockItem();
							item.Location = record_split[1];
							item.Description = record_split[2];
							item.SmallestUnit = record_split[3];
							item.StockNumber = record_split[4];

							StockListMgr.Instance.Inventories[invCounter - 1].StockItems.Add(item);
							break;

						default:

							throw( new Exception( ResMgr.Instance.GetString("FlMgrPartCompleteCorrupt" )) );
					}
				}
			}
			
			catch ( Exception e )
			{
				StockListMgr.Instance.Reset();
				ErrorHandler.Instance.ErrorMessage = e.Message;
				throw;
			}
			finally
			{
				if ( sr != null )
					sr.Close();
			}

			File.Delete( IniMgr.Instance.IncompleteTractPath + k_TractFileName );
		}

		#region Nephrology Patient Registry Functions

		public void NprToXml( DataSet dsNprData )
		{
			// A temporary file name and location to store the NPR XML data.
			string NprFilePath = string.Empty;

			FileStream fs = null;
			XmlTextWriter xtw = null;

			try
			{
				// Use the current execution path with a relative folder to store the NPR XML data.
				NprFilePath = Path.GetDirectoryName(new Uri(
					Assembly.GetExecutingAssembly( ).GetName( ).CodeBase ).LocalPath);
            
				NprFilePath = Path.Combine( NprFilePath, FileMgr.NPR_FOLDER_NAME );
				NprFilePath = Path.Combine( NprFilePath, FileMgr.k_NprFileName );
            
				if ( dsNprData.Tables.Count > 0)
				{
					fs = new FileStream( NprFilePath, FileMode.Create );
					xtw = new XmlTextWriter( fs, System.Text.Encoding.Unicode );
					dsNprData.WriteXml( xtw, XmlWriteMode.WriteSchema );
				}
				else
				{
					dsNprData.WriteXmlSchema( NprFilePath );
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				if ( xtw != null )
					xtw.Close( );
			}
		}

		public DataSet LoadNprXml( )
		{
			// A temporary file name and location to store the NPR XML data.
			string NprFilePath = "";
			// A dataset to be filled with XML data.
			DataSet dsNprData = null;
			FileStream fs = null;
			XmlTextReader xtr = null;

			NprFilePath = Path.GetDirectoryName(new Uri(
				Assembly.GetExecutingAssembly( ).GetName( ).CodeBase ).LocalPath);
            
			NprFilePath = Path.Combine( NprFilePath, FileMgr.NPR_FOLDER_NAME );
			NprFilePath = Path.Combine( NprFilePath, FileMgr.k_NprFileName );

			if ( File.Exists( NprFilePath ) )
			{
				try
				{
					dsNprData = new DataSet( );

					fs = new FileStream( NprFilePath, FileMode.Open );
					xtr = new XmlTextReader( fs );
					xtr.XmlResolver = null;

					dsNprData.ReadXml( xtr );
				}
				catch
				{
					throw new Exception( ResMgr.Instance.GetString( "FlMgrNprLoadErr" ) );
				}
				finally
				{
					if ( xtr != null )
						xtr.Close( );
				}
			}
			return dsNprData;
		}
		#endregion

		#endregion

		#region Private Methods

		private void CreateBatchEntry( string szTransID, string szRecID )
		{
			string filePath = IniMgr.Instance.InvFilePath + k_TransmissionFileName;
			string record = "";

			// Setup the Streams to read and write records
			StreamWriter sw = null;
			FileStream fs = null;
			StreamReader sr = null;

			int recNo = 0;

			int totalRecNo = 0;
			int totalFileRecs = 0 ;
			int totalInvRecs = 0;
			long oldLength = 0;
            
			try
			{
				if ( !StockListMgr.Instance.Inventories.InventoriesToBeUploaded() || !StockListMgr.Instance.Inventories.InventoriesToBeRecorded())
				{// Nothing to write
					return;
				}
				if ( File.Exists( filePath ) )
				{
					// the file exists so read the number stored in it
					// and write the information to append
					oldLength = new FileInfo( filePath ).Length;
					sr = new StreamReader( filePath );

					// skip the file name line
					sr.ReadLine();

					// Gather the total file record count
					totalFileRecs = Convert.ToInt32(sr.ReadLine().Trim());

					// Gather the total inventory record count
					totalInvRecs = Convert.ToInt32(sr.ReadLine().Trim());

					sr.Close();
                    
					// User the same file to append more data
					// Setup the FileStream to be opened for writing
					fs = new FileStream ( filePath, FileMode.Open, FileAccess.Write );
					
					// Set the StreamWriter for writing
					sw = new StreamWriter( fs, System.Text.Encoding.ASCII );

					// Move to the end of the file so the new records are appended
					sw.BaseStream.Seek( 0, SeekOrigin.End );
				}
				else
				{

					sw = new StreamWriter( filePath, false, System.Text.Encoding.ASCII );

					// Write the Header info----------------------------
				
					// Write the file name
					for ( int i = 0; i < k_MaxFileNameLength; i++ )
						sw.Write(" ");

					// go to next line
					sw.Write( k_CRLF );

					// Write space for the total file record count
					for ( int i = 0; i < k_BatchFieldLength; i++ )
						sw.Write(" ");

					// Go to next line
					sw.Write( k_CRLF );

					// Write space for the total inventory record count
					for ( int i = 0; i < k_BatchFieldLength; i++ )
						sw.Write(" ");

					// Go to next line
					sw.Write( k_CRLF );
				}

				foreach ( Inventory inv in StockListMgr.Instance.Inventories )
				{
					if (
						inv.Uploaded == false 
						&& inv.StockItems.ItemsInventoried() == true )
					{
						recNo = 0;

						// Create the Inventory record and write it to the file
						if ( !CreateDetailHeader( ref record, szTransID, inv, k_DetailHrLen ))
						{
							throw( new Exception ( "Failed to create header" ) );
						}
						else
						{
							sw.Write(record);

							foreach ( StockItem item in inv.StockItems )
							{
								if ( item.QuantityOnHand >= 0 )
								{
									// Create item record and write it to the file
									if ( !CreateDetailRecord(ref record, szRecID, item, k_DetailRecLen) )
									{
										throw( new Exception ( "Failed to create header" ) );
									}
									else
									{
										sw.Write(record);
										recNo++;
									}
								}
							}
						}

						// Done with detail records so write the trailer for the inventory
						if( !CreateDetailTrailer( ref record, recNo, k_DetailTrailerLen ) )
						{
							throw( new Exception ("Failed to create detail trailer" ) );
						}
						else
						{
							sw.Write(record);

							inv.Uploaded = true;

							// Increment the file total and inventory total counters
							totalFileRecs++;
							totalInvRecs += recNo;
						}

					}
				}
				// Write the Trailer info----------------------------
				sw.Flush();
				sw.BaseStream.Flush();

				// Skip the file name
				sw.BaseStream.Seek( k_MaxFileNameLength + k_CRLF.Length, SeekOrigin.Begin );

				// Clear record variable for reuse
				record = "";

				// Write the total file record count
				for ( int i = 0; i < k_BatchFieldLength - totalFileRecs.ToString().Length; i++)
					record += "0";
				
				record += totalFileRecs.ToString();
				record += k_CRLF;

				// Write the total inventory record count
				for ( int i = 0; i < k_BatchFieldLength - totalInvRecs.ToString().Length; i++)
					record += "0";
				
				record += totalInvRecs.ToString();
				record += k_CRLF;

				sw.Write(record);
			}

			catch
			{
				if ( null != sr )
				{// Try to close StreamReader
					sr.Close();
					sr = null;
				}

				if ( null != sw )
				{// Try to close StreamWriter
					sw.Close();
					sw = null;
				}

				// Delete a new file; an existing one loses only the batch being appended
				if ( oldLength > 0 )
				{
					using ( FileStream fsOld = new FileStream( filePath, FileMode.Open, FileAccess.Write ) )
						fsOld.SetLength( oldLength );
				}
				else
					File.Delete( filePath );

				// Reset Inventory
				StockListMgr.Instance.Reset();
				
				throw;
			}
            
			finally
			{
				if ( null != sr )
					sr.Close();

				if ( null != sw )
					sw.Close();
			}
		}

		private bool CreateDetailHeader( ref string szRecord, string szTransID, Inventory inv, int size)
		{
			bool success = true;

			if ( StockListMgr.Instance.TransType == TransactionType.ProcessCart)
			{
				// Create Detail Header record
				try
				{
					szRecord = "";

					// the value for 'Transaction Type'
					szRecord = k_ProExchangeHeader;

					// Populate filler
					szRecord += " ";

					// Populate 'Inventory ID'
					for ( int i = 0; i < k_Fld3DetailHeader; i++)
					{
						if ( i < inv.InventoryMnemonic.Length )
						{
							szRecord += inv.InventoryMnemonic.ToCharArray()[i];
						}
						else
						{
							szRecord += " ";
						}
					}

					// Populate 'Transmission Date'
					szRecord += System.DateTime.Now.ToString("yyyyMMdd");

					// Populate reserved
					for (int i = 0; i < k_Fld5DetailHeader; i++)
					{
						szRecord += " ";
					}

					// Populate filler
					for ( int i = 0; i < k_Fld6DetailHeader; i++)
					{
						szRecord += " ";
					}

					// End of record so append CRLF
					szRecord += k_CRLF;
				}

				catch
				{
					success = false;
				}
			}

			else if ( StockListMgr.Instance.TransType == TransactionType.Physical)
			{
				// Create Detail Header record
				try
				{
					szRecord = "";

					// the value for 'Transaction Type'
					szRecord = k_PhysInvHeader;

					// Populate filler
					szRecord += " ";

					// Populate 'Inventory ID'
					for ( int i = 0; i < k_Fld3DetailHeader; i++)
					{
						if ( i < inv.InventoryMnemonic.Length )
						{
							szRecord += inv.InventoryMnemonic.ToCharArray()[i];
						}
						else
						{
							szRecord += " ";
						}
					}

					// Populate 'Transmission Date'
					szRecord += System.DateTime.Now.ToString("yyyyMMdd");

					// Populate reserved
					for (int i = 0; i < k_Fld5DetailHeader; i++)
					{
						szRecord += " ";
					}

					// Populate filler
					for ( int i = 0; i < k_Fld6DetailHeader; i++)
					{
						szRecord += " ";
					}

					// End of record so append CRLF
					szRecord += k_CRLF;
				}

				catch
				{
					success = false;
				}
			}

			else if ( StockListMgr.Instance.TransType == TransactionType.DepartmentIssue)
			{
				// Create Detail Header record
				try
				{
					szRecord = "";

					// the value for 'Transaction Type'
					szRecord = k_DepIssueHeader;

					// Populate filler
					szRecord += " ";

					// nPopulate 'Inventory ID'
					for ( int i = 0; i < k_Fld3DetailHeader; i++)
					{
						if ( i < inv.InventoryMnemonic.Length )
						{
							szRecord += inv.InventoryMnemonic.ToCharArray()[i];
						}
						else
						{
							szRecord += " ";
						}
					}

					// Populate 'Transmission Date'
					szRecord += System.DateTime.Now.ToString("yyyyMMdd");

					// Populate 'Accept Inventory ID'
					for ( int i = 0; i < k_Fld5DetailHeader; i++)
					{
						if ( i < StockListMgr.Instance.misNumber.Length )
						{
							szRecord += StockListMgr.Instance.misNumber.ToCharArray()[i];
						}
						else
						{
							szRecord += " ";
						}
					}

					// Populate filler
					for ( int i = 0; i < k_Fld6DetailHeader; i++)
					{
						szRecord += " ";
					}

					// End of record so append CRLF
					szRecord += k_CRLF;
				}

				catch
				{
					success = false;
				}
			}

			else if ( StockListMgr.Instance.TransType == TransactionType.DepartmentReturn)
			{
				// Create Detail Header record
				try
				{
					szRecord = "";

					// the value for 'Transaction Type'
					szRecord = k_DepReturnHeader;

					// Populate filler
					szRecord += " ";

					// Populate 'Inventory ID'
					for ( int i = 0; i < k_Fld3DetailHeader; i++)
					{
						if ( i < inv.InventoryMnemonic.Length )
						{
							szRecord += inv.InventoryMnemonic.ToCharArray()[i];
						}
						else
						{
							szRecord += " ";
						}
					}

					// Populate 'Transmission Date'
					szRecord += System.DateTime.Now.ToString("yyyyMMdd");

					// Populate reserved
					for (int i = 0; i < k_Fld5DetailHeader; i++)
					{
						if ( i < StockListMgr.Instance.misNumber.Length  )
						{
							szRecord += StockListMgr.Instance.misNumber.ToCharArray()[i];
						}
						
						else
						{
							szRecord += " ";
						}
					}
					
					// Populate filler
					for ( int i = 0; i < k_Fld6DetailHeader; i++)
					{
						szRecord += " ";
					}

					// End of record so append CRLF
					szRecord += k_CRLF;
				}

				catch
				{
					success = false;
				}
			}

			else if ( StockListMgr.Instance.TransType == TransactionType.InventoryRestockReq)
			{
				// Create Detail Header record
				try
				{
					szRecord = "";

					// the value for 'Transaction Type'
					szRecord = k_InvRestockHeader;

					// Populate filler
					szRecord += " ";

					// Populate 'Inventory ID'
					for ( int i = 0; i < k_Fld3DetailHeader; i++)
					{
						if ( i < StockListMgr.Instance.supplyInventory.Length )
						{
							szRecord += StockListMgr.Instance.supplyInventory.ToCharArray()[i];
						}
						else
						{
							szRecord += " ";
						}
					}

					// Populate 'Transmission Date'
					szRecord += System.DateTime.Now.ToString("yyyyMMdd");

					// Populate 'Accept Inventory ID'
					for ( int i = 0; i < k_Fld5DetailHeader; i++)
					{
						if ( i < StockListMgr.Instance.forInventory.Length )
						{
							szRecord += StockListMgr.Instance.forInventory.ToCharArray()[i];
						}
						else
						{
							szRecord += " ";
						}
					}

					// Populate filler
					for ( int i = 0; i < k_Fld6DetailHeader; i++)
					{
						szRecord += " ";
					}

					// End of record so append CRLF
					szRecord += k_CRLF;
				}

				catch
				{
					success = false;
				}
			}

			// Create Header record
			else if ( StockListMgr.Instance.TransType == TransactionType.PatientIssue)
			{
				try
				{
					szRecord = k_PtIssueHeader + " ";

					// Insert Supply Inventory
					szRecord += StockListMgr.Instance.supplyInventory.PadRight(k_Fld3DetailHeader).Substring(0,k_Fld3DetailHeader);

					// Insert Date
					szRecord += System.DateTime.Now.ToString("yyyyMMdd");

					// Insert Accept Inventory
					szRecord += new string(' ', k_Fld5DetailHeader);

					// Space for filler
					szRecord += new string(' ', k_Fld6DetailHeader);

					szRecord += k_CRLF;
				}

				catch
				{
					success = false;
				}
			}

			else
			{
				success = false;
			}

			return success;

		}

		private bool CreateDetailRecord( ref string szRecord, string szRecordID, StockItem item, int size )
		{
			bool success = true;

			if ( StockListMgr.Instance.TransType == TransactionType.ProcessCart)
			{
				// Create Detail record
				try
				{
					szRecord = "";

					// the value for 'Trasaction Type'
					szRecord = k_ProExchangeRec;

					// Populate filler
					szRecord += " ";

					// Populate 'PAR'
					for ( int i = 0; i < k_Fld3DetailRec; i++)
					{
						if ( i < item.StockNumber.Length )
						{
							szRecord += item.StockNumber.ToCharArray()[i];
						}
						else
						{
							szRecord += " ";
						}
					}

					// Populate 'Packed Quantity'
					for ( int i = 0; i < k_Fld4DetailRec - item.QuantityOnHand.ToString().Length ; i++)
					{
						szRecord += "0";
					}

					szRecord += item.QuantityOnHand.ToString();

					// Populate 'Unit Amount'
					for ( int i = 0; i < k_Fld5DetailRec; i++)
					{
						szRecord += " ";
					}

					// Populate filler
					for ( int i = 0; i < k_Fld6DetailRec; i++)
					{
						szRecord += " ";
					}

					// End of record so append CRLF
					szRecord += k_CRLF;
				}
				catch
				{
					success = false;
				}
			}

			// Create initialize Detail record
			else if ( StockListMgr.Instance.TransType == TransactionType.Physical)
			{
				try
				{
					szRecord = "";

					// the value for 'Trasaction Type'
					szRecord = k_PhysInvRec;

					// Populate filler
					szRecord += " ";

					// Populate 'PAR'
					for ( int i = 0; i < k_Fld3DetailRec; i++)
					{
						if ( i < item.StockNumber.Length )
						{
							szRecord += item.StockNumber.ToCharArray()[i];
						}
						else
						{
							szRecord += " ";
						}
					}

					// Populate 'Packed Quantity'
					for ( int i = 0; i < k_Fld4DetailRec - item.QuantityOnHand.ToString().Length ; i++)
					{
						szRecord += "0";
					}

					szRecord += item.QuantityOnHand.ToString();

					// Populate 'Unit Amount'
					for ( int i = 0; i < k_Fld5DetailRec; i++)
					{
						szRecord += " ";
					}

					// Populate filler
					for ( int i = 0; i < k_Fld6DetailRec; i++)
					{
						szRecord += " ";
					}

					// End of record so append CRLF
					szRecord += k_CRLF;
				}
				catch
				{
					success = false;
				}
	
			}

			else if ( StockListMgr.Instance.TransType == TransactionType.DepartmentIssue)
			{
				// Create Detail record
				try
				{
					szRecord = "";

					// the value for 'Transaction Type'
					szRecord = k_DepIssueRec;

					// Populate filler
					szRecord += " ";

					// Populate 'PAR'
					for ( int i = 0; i < k_Fld3DetailRec; i++)
					{
						if ( i < item.StockNumber.Length )
						{
							szRecord += item.StockNumber.ToCharArray()[i];
						}
						else
						{
							szRecord += " ";
						}
					}

					// Populate 'Dep IssueID'
					for ( int i = 0; i < k_Fld4DetailRec; i++)
					{
						szRecord += " ";
					}		
	
					// Populate 'Packed Quantity'
					for ( int i = 0; i < k_Fld5DetailRec - item.QuantityOnHand.ToString().Length ; i++)
					{
						szRecord += "0";
					}

					szRecord += item.QuantityOnHand.ToString();

					// Populate filler
					for ( int i = 0; i < k_Fld6DetailRec; i++)
					{
						szRecord += " ";
					}

					// End of record so append CRLF
					szRecord += k_CRLF;
				}
				catch
				{
					success = false;
				}
			}

			else if ( StockListMgr.Instance.TransType == TransactionType.DepartmentReturn)
			{
				// Create Detail record
				try
				{
					szRecord = "";

					// the value for 'Transaction Type'
					szRecord = k_DepReturnRec;

					// Populate filler
					szRecord += " ";

					// Populate 'PAR'
					for ( int i = 0; i < k_Fld3DetailRec; i++)
					{
						if ( i < item.StockNumber.Length )
						{
							szRecord += item.StockNumber.ToCharArray()[i];
						}
						else
						{
							szRecord += " ";
						}
					}

					// Populate 'Dep Return ID'
					for ( int i = 0; i < k_Fld4DetailRec; i++)
					{
						szRecord += " ";
					}		
	
					// Packed Quantity
					for ( int i = 0; i < k_Fld5DetailRec - item.QuantityOnHand.ToString().Length ; i++)
					{
						szRecord += "0";
					}

					szRecord += item.QuantityOnHand.ToString();

					// Populate filler
					for ( int i = 0; i < k_Fld6DetailRec; i++)
					{
						szRecord += " ";
					}

					// End of record so append CRLF
					szRecord += k_CRLF;
				}
				catch
				{
					success = false;
				}
			}

			else if ( StockListMgr.Instance.TransType == TransactionType.InventoryRestockReq)
			{
				// Create Detail record
				try
				{
					szRecord = "";

					// the value for 'Transaction Type'
					szRecord = k_InvRestockRec;

					// Populate filler
					szRecord += " ";

					// Populate 'PAR'
					for ( int i = 0; i < k_Fld3DetailRec; i++)
					{
						if ( i < item.StockNumber.Length )
						{
							szRecord += item.StockNumber.ToCharArray()[i];
						}
						else
						{
							szRecord += " ";
						}
					}

					// Populate 'Packed Quantity'
					for ( int i = 0; i < k_Fld4DetailRec; i++)
					{
						szRecord += " ";
					}		
	
					// Populate 'Unit Amount'
					for ( int i = 0; i < k_Fld5DetailRec - item.QuantityOnHand.ToString().Length ; i++)
					{
						szRecord += "0";
					}

					szRecord += item.QuantityOnHand.ToString();

					// Populate filler
					for ( int i = 0; i < k_Fld6DetailRec; i++)
					{
						szRecord += " ";
					}

					// End of record so append CRLF
					szRecord += k_CRLF;
				}
				catch
				{
					success = false;
				}
	
			}

			// Create Detail record
			else if ( StockListMgr.Instance.TransType == TransactionType.PatientIssue)
			{
				try
				{
					szRecord = k_PtIssueRec + " "; // the value for 'Transaction Type'

					szRecord += item.StockNumber.PadRight(k_Fld3DetailRec).Substring(0,k_Fld3DetailRec); // PAR

					szRecord += new string(' ', k_Fld4DetailRec); // Pt. Issue ID

					// Packed quantity
					szRecord += item.QuantityOnHand.ToString().PadLeft(k_Fld5DetailRec,'0');

					// Patient ID
					szRecord += StockListMgr.Instance.PatientID.PadRight(k_Fld6DetailRec).Substring(0,k_Fld6DetailRec);

					// End of record so append CRLF
					szRecord += k_CRLF;
				}

				catch
				{
					success = false;
				}
			}

			else
			{
				success = false;
			}


			if ( szRecord.Length != size )
			{
				success = false;
			}

			return success;
		}

		private bool CreateDetailTrailer( ref string szRecord, int numRecs, int size )
		{
			bool success = true;
            
			// Create Detail Trailer record
			try
			{
				szRecord = "";

				// Transaction type to be written
				szRecord = k_DetailTrailer;

				// Write a filler column
				szRecord += " ";

				// Write the number of records in the file
				for ( int i = 0; i < k_Fld3DetailTrailer - numRecs.ToString().Length ; i++)
				{
					szRecord += "0";
				}
    
				szRecord += numRecs.ToString();

				// End of record so append a CRLF
				szRecord += k_CRLF;
			}

			catch
			{
				success = false;
			}

			return success;
		}

		private void CreateIncompleteTractFile( TransactionType tractType )
		{

			string filePath = IniMgr.Instance.IncompleteTractPath + k_TractFileName;

			StreamWriter sw = null;

			try
			{
				// Setup the Streams to read and write records
				sw = new StreamWriter( filePath, false );

				// write out the type of trans
				sw.Write( k_TractType + k_FieldSeperator );
				sw.Write( ((int)tractType).ToString() );

				// finish writing the type of transaction
				sw.Write( k_CRLF );

				foreach ( Inventory inv in StockListMgr.Instance.Inventories )
				{
					if ( inv.Uploaded == false )
					{
						// write out inventory info
						sw.Write( k_InventoryRec + k_FieldSeperator);
						sw.Write( inv.ListMnemonic + k_FieldSeperator );
						sw.Write( inv.InventoryMnemonic + k_FieldSeperator );
						sw.Write( inv.Uploaded.ToString() );
						sw.Write( k_CRLF );

						foreach ( StockItem item in inv.StockItems )
						{
							// write out stock item
							sw.Write( k_StockItemRec + k_FieldSeperator);
							sw.Write( item.Location + k_FieldSeperator );
							sw.Write( item.Description + k_FieldSeperator );
							sw.Write( item.SmallestUnit + k_FieldSeperator);
							sw.Write( item.StockNumber + k_FieldSeperator);
							sw.Write( k_CRLF );
						}
					}
				}
			}

			catch
			{
				if ( sw != null )
				{
					sw.Close();
				}

				File.Delete( filePath );

				// Reset inventory
				StockListMgr.Instance.Reset();

				throw;
			}
			finally
			{
				if ( sw != null )
					sw.Close();
			}
		}

		#endregion

	}
}
