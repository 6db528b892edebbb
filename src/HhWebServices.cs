/*
 * Wraps a SOAP web service for the stock-taking device, turning each remote operation into a
 * blocking method plus a Begin/End pair for asynchronous use. Each blocking method packs its
 * arguments into an object array in parameter order and passes it to Invoke with the operation
 * name. It then unpacks the reply array: index 0 holds the return value, and any later indexes
 * hold ref or out values. Each Begin method starts the same request without waiting and hands back
 * an IAsyncResult, which must later be passed to the matching End method to get the result or the
 * error. All calls share one instance's Url, so changing it redirects every later request.
 */
namespace StockTaker {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Data;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="HhWebServicesSoap", Namespace="StockTakerWebServices")]
    public class HhWebServices : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        public HhWebServices() {
            // The endpoint starts as the application's default web service address. Because Url
            // stays settable, a caller can point an instance at another server after construction,
            // and later calls then go there.
            this.Url = StockTakerIni.DEFAULT_WS_URL;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("StockTakerWebServices/UploadTransmission", RequestNamespace="StockTakerWebServices", ResponseNamespace="StockTakerWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UploadTransmission(char[] szTransmission, string szHealthFacilityID, string szFileName) {
            try {
                // The operation name must match this method's name so Invoke can find the
                // SoapDocumentMethod attribute that sets the SOAP action and namespaces. The array
                // order must match the parameter order, or values land in the wrong request
                // elements. A void operation yields no return value, so the result array is
                // discarded.
                this.Invoke("UploadTransmission", new object[] {
                        szTransmission,
                        szHealthFacilityID,
                        szFileName});
            }
            catch {
                // The bare throw rethrows the original exception unchanged, so a SoapException or
                // WebException reaches the caller as-is.
                throw;
            }
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUploadTransmission(char[] szTransmission, string szHealthFacilityID, string szFileName, System.AsyncCallback callback, object asyncState) {
            try {
                // BeginInvoke returns at once. The callback runs when the reply arrives, and
                // asyncState comes back through IAsyncResult.AsyncState, so the callback can tell
                // which call finished.
                return this.BeginInvoke("UploadTransmission", new object[] {
                        szTransmission,
                        szHealthFacilityID,
                        szFileName}, callback, asyncState);
            }
            catch {
                throw;
            }
        }
        
        /// <remarks/>
        public void EndUploadTransmission(System.IAsyncResult asyncResult) {
            try {
                // EndInvoke blocks until the reply is in if it has not yet arrived. Any failure
                // from the request surfaces here, not in BeginUploadTransmission.
                this.EndInvoke(asyncResult);
            }
            catch (Exception ex) {
                throw ex;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("StockTakerWebServices/DeleteTransmission", RequestNamespace="StockTakerWebServices", ResponseNamespace="StockTakerWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool DeleteTransmission(string szHealthFacilityID, string szFileName) {
            object[] results;
            try {
                // The service's bool reply comes back in the first slot of the result array.
                results = this.Invoke("DeleteTransmission", new object[] {
                        szHealthFacilityID,
                        szFileName});
            }
            catch {
                throw;
            }
            // A missing result array maps to false, so a caller sees the same value as an explicit
            // false from the service.
            if ((results==null)) {
                return false;
            }
            // Unboxes the reply value. If that slot held anything other than a bool, the cast
            // would throw InvalidCastException.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDeleteTransmission(string szHealthFacilityID, string szFileName, System.AsyncCallback callback, object asyncState) {
            try {
                // The two identifiers are sent in the same order as in the blocking
                // DeleteTransmission, so both paths build the same request.
                return this.BeginInvoke("DeleteTransmission", new object[] {
                        szHealthFacilityID,
                        szFileName}, callback, asyncState);
            }
            catch {
                throw;
            }
        }
        
        /// <remarks/>
        public bool EndDeleteTransmission(System.IAsyncResult asyncResult) {
            object[] results;
            try {
                // Pairs with BeginDeleteTransmission. It must get that call's IAsyncResult, and it
                // blocks until the reply has arrived.
                results = this.EndInvoke(asyncResult);
            }
            catch (Exception ex) {
                throw ex;
            }
            // Same mapping as the blocking call: no result array gives false.
            if ((results==null)) {
                return false;
            }
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("StockTakerWebServices/DownloadStockList", RequestNamespace="StockTakerWebServices", ResponseNamespace="StockTakerWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InventoryCollection DownloadStockList(StockListFile slf, string szHealthFacilityID) {
            object[] results;
            try {
                // The StockListFile object is serialized as a whole into the request, so its
                // public serializable members decide what the service receives.
                results = this.Invoke("DownloadStockList", new object[] {
                        slf,
                        szHealthFacilityID});
            }
            catch {
                throw;
            }
            // A missing result array gives null here, not an empty collection, so callers must
            // check for null before enumerating.
            if ((results==null)) {
                return null;
            }
            return ((InventoryCollection)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDownloadStockList(StockListFile slf, string szHealthFacilityID, System.AsyncCallback callback, object asyncState) {
            try {
                // Takes the same arguments, in the same order, as DownloadStockList, so
                // EndDownloadStockList returns the same kind of reply.
                return this.BeginInvoke("DownloadStockList", new object[] {
                        slf,
                        szHealthFacilityID}, callback, asyncState);
            }
            catch {
                throw;
            }
        }
        
        /// <remarks/>
        public InventoryCollection EndDownloadStockList(System.IAsyncResult asyncResult) {
            object[] results;
            try {
                // Blocks until the reply for this IAsyncResult is in, then unpacks it just as the
                // blocking DownloadStockList does.
                results = this.EndInvoke(asyncResult);
            }
            catch {
                throw;
            }
            if ((results==null)) {
                return null;
            }
            return ((InventoryCollection)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("StockTakerWebServices/DownloadSchedDetails", RequestNamespace="StockTakerWebServices", ResponseNamespace="StockTakerWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DaySchedsCollection DownloadSchedDetails(System.DayOfWeek[] dayOfWeek, string szHealthFacilityID) {
            object[] results;
            try {
                // The DayOfWeek array is serialized element by element. Enum values go into XML by
                // their names, so the service gets day names, not numbers.
                results = this.Invoke("DownloadSchedDetails", new object[] {
                        dayOfWeek,
                        szHealthFacilityID});
            }
            catch {
                throw;
            }
            // Null results map to a null DaySchedsCollection, matching the other download calls.
            if ((results==null)) {
                return null;
            }
            return ((DaySchedsCollection)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDownloadSchedDetails(System.DayOfWeek[] dayOfWeek, string szHealthFacilityID, System.AsyncCallback callback, object asyncState) {
            try {
                // The asynchronous form of DownloadSchedDetails, with the same argument order.
                return this.BeginInvoke("DownloadSchedDetails", new object[] {
                        dayOfWeek,
                        szHealthFacilityID}, callback, asyncState);
            }
            catch {
                throw;
            }
        }
        
        /// <remarks/>
        public DaySchedsCollection EndDownloadSchedDetails(System.IAsyncResult asyncResult) {
            object[] results;
            try {
                // Blocks until the reply is in and rethrows any failure. Null results map to null,
                // as in the blocking call.
                results = this.EndInvoke(asyncResult);
            }
            catch {
                throw;
            }
            if ((results==null)) {
                return null;
            }
            return ((DaySchedsCollection)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("StockTakerWebServices/DownloadSchedule", RequestNamespace="StockTakerWebServices", ResponseNamespace="StockTakerWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MnemonicCollection DownloadSchedule(long schduleId, string szHealthFacilityID) {
            object[] results;
            try {
                // The long schduleId is sent as it is; the reply is read as a MnemonicCollection.
                results = this.Invoke("DownloadSchedule", new object[] {
                        schduleId,
                        szHealthFacilityID});
            }
            catch {
                throw;
            }
            // A missing result array gives a null collection, so callers must check for null.
            if ((results==null)) {
                return null;
            }
            return ((MnemonicCollection)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDownloadSchedule(long schduleId, string szHealthFacilityID, System.AsyncCallback callback, object asyncState) {
            try {
                // The asynchronous form of DownloadSchedule. EndDownloadSchedule must be given
                // this IAsyncResult.
                return this.BeginInvoke("DownloadSchedule", new object[] {
                        schduleId,
                        szHealthFacilityID}, callback, asyncState);
            }
            catch {
                throw;
            }
        }
        
        /// <remarks/>
        public MnemonicCollection EndDownloadSchedule(System.IAsyncResult asyncResult) {
            object[] results;
            try {
                // Blocks until the reply is in, then casts the first slot to MnemonicCollection.
                results = this.EndInvoke(asyncResult);
            }
            catch {
                throw;
            }
            if ((results==null)) {
                return null;
            }
            return ((MnemonicCollection)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("StockTakerWebServices/DownloadFacilityDetails", RequestNamespace="StockTakerWebServices", ResponseNamespace="StockTakerWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] DownloadFacilityDetails() {
            object[] results;
            try {
                // The operation takes no parameters, yet Invoke still needs an argument array, so
                // an empty one is passed.
                results = this.Invoke("DownloadFacilityDetails", new object[0]);
            }
            catch {
                throw;
            }
            // A missing result array gives null here, not an empty string array.
            if ((results==null)) {
                return null;
            }
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDownloadFacilityDetails(System.AsyncCallback callback, object asyncState) {
            try {
                // An empty argument array again, since the operation takes no parameters.
                return this.BeginInvoke("DownloadFacilityDetails", new object[0], callback, asyncState);
            }
            catch {
                throw;
            }
        }
        
        /// <remarks/>
        public string[] EndDownloadFacilityDetails(System.IAsyncResult asyncResult) {
            object[] results;
            try {
                // Blocks until the reply is in. The first slot is cast to a string array, and a
                // missing result array gives null.
                results = this.EndInvoke(asyncResult);
            }
            catch {
                throw;
            }
            if ((results==null)) {
                return null;
            }
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("StockTakerWebServices/DownloadSpecificInventoryMnemonics", RequestNamespace="StockTakerWebServices", ResponseNamespace="StockTakerWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SpecificMnems DownloadSpecificInventoryMnemonics(string szHealthFacilityID, MnemonicCollection mnemonics) {
            object[] results;
            try {
                // The facility identifier goes first and the mnemonic collection second, matching
                // the parameter order.
                results = this.Invoke("DownloadSpecificInventoryMnemonics", new object[] {
                        szHealthFacilityID,
                        mnemonics});
            }
            catch {
                throw;
            }
            // The first slot of the reply is returned as the SpecificMnems value.
            return ((SpecificMnems)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDownloadSpecificInventoryMnemonics(string szHealthFacilityID, MnemonicCollection mnemonics, System.AsyncCallback callback, object asyncState) {
            try {
                // Starts the same request as DownloadSpecificInventoryMnemonics without waiting
                // for the reply.
                return this.BeginInvoke("DownloadSpecificInventoryMnemonics", new object[] {
                        szHealthFacilityID,
                        mnemonics}, callback, asyncState);
            }
            catch (Exception ex) {
                throw ex;
            }
        }
        
        /// <remarks/>
        public SpecificMnems EndDownloadSpecificInventoryMnemonics(System.IAsyncResult asyncResult) {
            object[] results;
            try {
                // Blocks until the reply for this IAsyncResult is in, then returns its first slot
                // as SpecificMnems.
                results = this.EndInvoke(asyncResult);
            }
            catch (Exception ex) {
                throw ex;
            }
            return ((SpecificMnems)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("StockTakerWebServices/DownloadAllInventoryMnemonics", RequestNamespace="StockTakerWebServices", ResponseNamespace="StockTakerWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SLFCollection DownloadAllInventoryMnemonics(string szHealthFacilityID, ref string[] invalidFiles) {
            // invalidFiles is a ref parameter, so its current value goes out in the request and
            // the service's updated value comes back in the reply. The reply array is laid out as
            // {return value, invalidFiles}. For example, if it came back as {collection,
            // ["a","b"]}, the method would return the collection and set invalidFiles to
            // ["a","b"].
            object[] results = this.Invoke("DownloadAllInventoryMnemonics", new object[] {
                        szHealthFacilityID,
                        invalidFiles});
            if ((results == null)) {
                // With no reply array, both the ref output and the return value become null, so a
                // caller never keeps a stale list of invalid files.
                invalidFiles = null;
                return null;
            }
            // Index 1 holds the ref value because it follows the return value in the reply.
            invalidFiles = ((string[])(results[1]));
            return ((SLFCollection)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDownloadAllInventoryMnemonics(string szHealthFacilityID, string[] invalidFiles, System.AsyncCallback callback, object asyncState) {
            // The Begin form takes invalidFiles by value, only to send it. The updated array from
            // the service reaches the caller only through EndDownloadAllInventoryMnemonics' out
            // parameter.
            return this.BeginInvoke("DownloadAllInventoryMnemonics", new object[] {
                        szHealthFacilityID,
                        invalidFiles}, callback, asyncState);
        }
        
        /// <remarks/>
        public SLFCollection EndDownloadAllInventoryMnemonics(System.IAsyncResult asyncResult, out string[] invalidFiles) {
            // The unpacking mirrors the blocking call: slot 1 goes to the out parameter and slot 0
            // is returned. Both are null if no reply array comes back.
            object[] results = this.EndInvoke(asyncResult);
            if ((results == null)) {
                invalidFiles = null;
                return null;
            }
            invalidFiles = ((string[])(results[1]));
            return ((SLFCollection)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("StockTakerWebServices/DownloadUsers", RequestNamespace="StockTakerWebServices", ResponseNamespace="StockTakerWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UserCollection DownloadUsers(string szFacilityID) {
            // No try block wraps this call, so any exception from Invoke goes straight to the
            // caller, just as with the rethrowing wrappers above.
            object[] results = this.Invoke("DownloadUsers", new object[] {
                        szFacilityID});
            return ((UserCollection)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDownloadUsers(string szFacilityID, System.AsyncCallback callback, object asyncState) {
            // The asynchronous form of DownloadUsers; the facility identifier is its only
            // argument.
            return this.BeginInvoke("DownloadUsers", new object[] {
                        szFacilityID}, callback, asyncState);
        }
        
        /// <remarks/>
        public UserCollection EndDownloadUsers(System.IAsyncResult asyncResult) {
            // Blocks until the reply is in and returns its first slot as a UserCollection.
            object[] results = this.EndInvoke(asyncResult);
            return ((UserCollection)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("StockTakerWebServices/UploadUser", RequestNamespace="StockTakerWebServices", ResponseNamespace="StockTakerWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public StUser UploadUser(string szFirstName, string szLastName, string szFacilityID) {
            // Sends the names and facility, in parameter order, and returns the StUser object from
            // the reply.
            object[] results = this.Invoke("UploadUser", new object[] {
                        szFirstName,
                        szLastName,
                        szFacilityID});
            return ((StUser)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUploadUser(string szFirstName, string szLastName, string szFacilityID, System.AsyncCallback callback, object asyncState) {
            // The asynchronous form of UploadUser, with the same argument order.
            return this.BeginInvoke("UploadUser", new object[] {
                        szFirstName,
                        szLastName,
                        szFacilityID}, callback, asyncState);
        }
        
        /// <remarks/>
        public StUser EndUploadUser(System.IAsyncResult asyncResult) {
            // Blocks until the reply is in and returns its first slot as the StUser.
            object[] results = this.EndInvoke(asyncResult);
            return ((StUser)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("StockTakerWebServices/DownloadNPRs", RequestNamespace="StockTakerWebServices", ResponseNamespace="StockTakerWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] DownloadNPRs(string szFacilityID, ref string[] invalidNPRNames, ref string[] undeletedNPRs) {
            // Both ref arrays are sent as they are, and their replacements come back after the
            // return value. The reply is laid out as {names, invalidNPRNames, undeletedNPRs}.
            object[] results = this.Invoke("DownloadNPRs", new object[] {
                        szFacilityID,
                        invalidNPRNames,
                        undeletedNPRs});
            // Indexes 1 and 2 follow the order of the ref parameters in the signature. Swapping
            // them would put the service's two lists into the wrong outputs.
            invalidNPRNames = ((string[])(results[1]));
            undeletedNPRs = ((string[])(results[2]));
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginDownloadNPRs(string szFacilityID, string[] invalidNPRNames, string[] undeletedNPRs, System.AsyncCallback callback, object asyncState) {
            // The two arrays are only sent here. Their returned values come back through the out
            // parameters of EndDownloadNPRs.
            return this.BeginInvoke("DownloadNPRs", new object[] {
                        szFacilityID,
                        invalidNPRNames,
                        undeletedNPRs}, callback, asyncState);
        }
        
        /// <remarks/>
        public string[] EndDownloadNPRs(System.IAsyncResult asyncResult, out string[] invalidNPRNames, out string[] undeletedNPRs) {
            // Uses the same index layout as DownloadNPRs: slot 1 goes to invalidNPRNames, slot 2
            // to undeletedNPRs, and slot 0 is returned.
            object[] results = this.EndInvoke(asyncResult);
            invalidNPRNames = ((string[])(results[1]));
            undeletedNPRs = ((string[])(results[2]));
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("StockTakerWebServices/UploadDeliveries", RequestNamespace="StockTakerWebServices", ResponseNamespace="StockTakerWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadDeliveries(System.Data.DataSet dsDeliveries, string szFacilityID) {
            // The DataSet is serialized into the request as XML together with its schema, so table
            // and column definitions travel with the delivery rows.
            object[] results = this.Invoke("UploadDeliveries", new object[] {
                        dsDeliveries,
                        szFacilityID});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUploadDeliveries(System.Data.DataSet dsDeliveries, string szFacilityID, System.AsyncCallback callback, object asyncState) {
            // The asynchronous form of UploadDeliveries, with the same argument order.
            return this.BeginInvoke("UploadDeliveries", new object[] {
                        dsDeliveries,
                        szFacilityID}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndUploadDeliveries(System.IAsyncResult asyncResult) {
            // Blocks until the reply is in and unboxes its first slot as the service's bool
            // result.
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("StockTakerWebServices/DownloadInventoryDetails", RequestNamespace="StockTakerWebServices", ResponseNamespace="StockTakerWebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] DownloadInventoryDetails(string szFacilityID) {
            object[] results;
            try {
            // Sends the facility identifier alone and expects a string array back in the first
            // slot.
            results = this.Invoke("DownloadInventoryDetails", new object[] {
                        szFacilityID});
            }
            catch {
                throw;
            }
            // A missing result array gives null, not an empty array, matching the other
            // string-array downloads.
            if ((results==null)) {
                return null;
            }
            return ((string[])(results[0]));
        }
    }
}
