// Stand-in for the program's web service (HhWebServices, SOAP 1.1 document/literal wrapped, namespace
// and SOAPAction prefix "StockTakerWebServices"), a server that can't be had. This is its contract:
// the 13 operations with the names, parameter names and types that src/HhWebServices.cs
// sends, so that the program's own proxy talks to this server unchanged.
using System;
using System.Data;
using System.ServiceModel;
using System.Xml.Serialization;

namespace StockTaker.WebServiceStub
{
	[ServiceContract(Namespace = HhWebServicesContract.Namespace)]
	public interface IHhWebServices
	{
		[OperationContract(Action = HhWebServicesContract.Namespace + "/UploadTransmission")]
		void UploadTransmission(char[] szTransmission, string szHealthFacilityID, string szFileName);

		[OperationContract(Action = HhWebServicesContract.Namespace + "/DeleteTransmission")]
		bool DeleteTransmission(string szHealthFacilityID, string szFileName);

		[OperationContract(Action = HhWebServicesContract.Namespace + "/DownloadStockList")]
		InventoryCollection DownloadStockList(StockListFile slf, string szHealthFacilityID);

		[OperationContract(Action = HhWebServicesContract.Namespace + "/DownloadSchedDetails")]
		// The proxy names each day's element "DayOfWeek"; SoapCore would look for "System.DayOfWeek"
		DaySchedsCollection DownloadSchedDetails([XmlArrayItem("DayOfWeek")] DayOfWeek[] dayOfWeek, string szHealthFacilityID);

		[OperationContract(Action = HhWebServicesContract.Namespace + "/DownloadSchedule")]
		MnemonicCollection DownloadSchedule(long schduleId, string szHealthFacilityID);

		[OperationContract(Action = HhWebServicesContract.Namespace + "/DownloadFacilityDetails")]
		string[] DownloadFacilityDetails();

		[OperationContract(Action = HhWebServicesContract.Namespace + "/DownloadSpecificInventoryMnemonics")]
		SpecificMnems DownloadSpecificInventoryMnemonics(string szHealthFacilityID, MnemonicCollection mnemonics);

		[OperationContract(Action = HhWebServicesContract.Namespace + "/DownloadAllInventoryMnemonics")]
		SLFCollection DownloadAllInventoryMnemonics(string szHealthFacilityID, ref string[] invalidFiles);

		[OperationContract(Action = HhWebServicesContract.Namespace + "/DownloadUsers")]
		UserCollection DownloadUsers(string szFacilityID);

		[OperationContract(Action = HhWebServicesContract.Namespace + "/UploadUser")]
		StUser UploadUser(string szFirstName, string szLastName, string szFacilityID);

		[OperationContract(Action = HhWebServicesContract.Namespace + "/DownloadNPRs")]
		string[] DownloadNPRs(string szFacilityID, ref string[] invalidNPRNames, ref string[] undeletedNPRs);

		// SoapCore does not bind a DataSet argument: UploadDeliveriesHandler reads this request itself
		// and calls the implementation with the DataSet it rebuilt.
		[OperationContract(Action = HhWebServicesContract.Namespace + "/UploadDeliveries")]
		bool UploadDeliveries(DataSet dsDeliveries, string szFacilityID);

		[OperationContract(Action = HhWebServicesContract.Namespace + "/DownloadInventoryDetails")]
		string[] DownloadInventoryDetails(string szFacilityID);
	}

	public static class HhWebServicesContract
	{
		public const string Namespace = "StockTakerWebServices";
		public const string Path = "/HhWebServices.asmx";
	}
}
