/*
 * Tracks store purchases while they are in progress. BillingStatus holds one purchase and converts
 * it to and from a list of string key/value pairs. BillingTransaction keeps these records in a
 * dictionary keyed by billing ID. A billing ID is the player ID followed by a 14-digit timestamp:
 * CreateBillingID builds it and ValidCheckBillingID checks it. Records are added with
 * AddTransaction, looked up with GetTransaction and removed with CloseTransaction, and a saved
 * list is turned back into a registered record by BillingTransaction.Deserialize.
 */
using System;
using System.Collections.Generic;

public sealed class BillingStatus
{
	public enum BillingMode
	{
		Unknown, 		// unknown
		Purchased,		// purchased
		Canceled,		// canceled
		Refunded,		// refunded
		ConsumeError,	// consume failure
	}

	public enum BillingProcess
	{
		Process,			// billing
		Success,			// billing success
		SuccessRefunded,	// billing success - refunded
		Canceled,			// billing failed - canceled
		Failed,				// billing failed
	}

	public string		billingID;
	public string		productID;
	public string		marketProductID;
	public int 			marketType;
	public DateTime		requestDate;
	public string		base64TransactionInfo;
	public string		transactionIdentifier;
	public int			transactionQuantity;
	public string		signature;
	public BillingMode	transactionStatus;
	public BillingProcess transactionProcess;
	public int			send_receipt_count;
	public int			hard_currency;
	public int			result_hard_currency;
	public int			testmode;

	public BillingStatus()
	{
		// marketType starts at -1 and send_receipt_count at 1; billingID and productID stay null
		// unless the ID constructor sets billingID.
		marketType = -1;
		billingID = null;
		productID = null;
		marketProductID = string.Empty;
		send_receipt_count = 1;
		requestDate = DateTime.MinValue;
		base64TransactionInfo = string.Empty;
		transactionIdentifier = string.Empty;
		transactionStatus = BillingMode.Unknown;
		transactionProcess = BillingProcess.Process;
		signature = string.Empty;
		transactionQuantity = 0;
		hard_currency = 0;
		result_hard_currency = 0;
		testmode = 0;
	}

	public BillingStatus(string bid) : this() {
		this.billingID = bid;
	}

	public List<KeyValuePair<string,string>> Serialize()
	{
		// The date is written with SaveData.DateTimeFormat in invariant form, and
		// transactionStatus is written as its enum name, which Deserialize compares against.
		System.Globalization.DateTimeFormatInfo dtFormat = System.Globalization.DateTimeFormatInfo.InvariantInfo;

		List<KeyValuePair<string,string>> list = new List<KeyValuePair<string, string>>();
		list.Add(new KeyValuePair<string,string>("billingID", this.billingID));
		list.Add(new KeyValuePair<string,string>("productID", this.productID));
		list.Add(new KeyValuePair<string,string>("marketProductID", this.marketProductID));
		list.Add(new KeyValuePair<string,string>("marketType", this.marketType.ToString()));
		list.Add(new KeyValuePair<string,string>("requestDate", requestDate.ToString(SaveData.DateTimeFormat, dtFormat)));
		list.Add(new KeyValuePair<string,string>("transactionInfo", this.base64TransactionInfo));
		list.Add(new KeyValuePair<string,string>("transactionIdentifier", this.transactionIdentifier));
		list.Add(new KeyValuePair<string,string>("transactionQuantity", this.transactionQuantity.ToString()));
		list.Add(new KeyValuePair<string,string>("transactionStatus", this.transactionStatus.ToString()));
		list.Add(new KeyValuePair<string,string>("send_receipt_count", this.send_receipt_count.ToString()));
		list.Add(new KeyValuePair<string,string>("hard_currency", this.hard_currency.ToString()));
		list.Add(new KeyValuePair<string,string>("result_hard_currency", this.result_hard_currency.ToString()));
		list.Add(new KeyValuePair<string, string>("signature", this.signature));
		list.Add(new KeyValuePair<string, string>("testmode", this.testmode.ToString()));
		return list;
	}

	public void Deserialize(List<KeyValuePair<string,string>> list)
	{
		// Keys are matched exactly and unknown keys are ignored. billingID and requestDate are not
		// read here, so billingID comes from the constructor and requestDate keeps
		// DateTime.MinValue.
		foreach(KeyValuePair<string,string> kv in list) {
			if(kv.Key == "productID") {
				this.productID = kv.Value;
				continue;
			}
			if(kv.Key == "marketProductID") {
				this.marketProductID = kv.Value;
				continue;
			}
			if(kv.Key == "transactionInfo") {
				this.base64TransactionInfo = kv.Value;
				continue;
			}
			if(kv.Key == "transactionIdentifier") {
				this.transactionIdentifier = kv.Value;
				continue;
			}
			if(kv.Key == "transactionStatus") {
				// Any text other than the three names tested here sets Unknown.
				if(kv.Value == BillingMode.Purchased.ToString()) {
					this.transactionStatus = BillingMode.Purchased;
				} else if(kv.Value == BillingMode.Canceled.ToString()) {
					this.transactionStatus = BillingMode.Canceled;
				} else if(kv.Value == BillingMode.Refunded.ToString()) {
					this.transactionStatus = BillingMode.Refunded;
				} else {
					this.transactionStatus = BillingMode.Unknown;
				}
				continue;
			}
			if(kv.Key == "transactionQuantity") {
				// Numeric values are parsed by InvariantParse.TryParse straight into the fields,
				// and the result is not checked.
				InvariantParse.TryParse(kv.Value, out this.transactionQuantity);
				continue;
			}
			if(kv.Key == "send_receipt_count") {
				InvariantParse.TryParse(kv.Value, out this.send_receipt_count);
				continue;
			}
			if(kv.Key == "hard_currency") {
				InvariantParse.TryParse(kv.Value, out this.hard_currency);
				continue;
			}
			if(kv.Key == "result_hard_currency") {
				InvariantParse.TryParse(kv.Value, out this.result_hard_currency);
				continue;
			}
			if(kv.Key == "marketType") {
				InvariantParse.TryParse(kv.Value, out this.marketType);
				continue;
			}
			if(kv.Key == "signature") {
				this.signature = kv.Value;
				continue;
			}
			if(kv.Key == "testmode") {
				InvariantParse.TryParse(kv.Value, out this.testmode);
				continue;
			}
		}
		// transactionProcess is not serialized, so every loaded record restarts in the Process
		// state.
		this.transactionProcess = BillingProcess.Process;
	}

	public bool IsInvalidTransaction() {
		// A record with no transaction info counts as invalid.
		if(string.IsNullOrEmpty(this.base64TransactionInfo)) {
			return true;
		}
		return false;
	}
}

public sealed class BillingTransaction
{
	/// <summary>
	/// One record per billing ID.
	/// </summary>
	private Dictionary<string,BillingStatus> billingStatus = new Dictionary<string,BillingStatus>();

	public BillingTransaction()
	{
	}

	public BillingStatus[] BillingStatus {
		get {
			// Builds a new array on each call, in dictionary enumeration order; the array is
			// separate from the dictionary, but the records in it are the stored instances.
			BillingStatus[] list = new BillingStatus[this.billingStatus.Count];
			int index = 0;
			foreach(KeyValuePair<string,BillingStatus> kv in this.billingStatus) {
				list[index] = kv.Value;
				index++;
			}
			return list;
		}
	}

	public int Count {
		get { return this.billingStatus.Count; }
	}

	private static string DateTimeFormat = "yyyyMMddHHmmss";
	
	public void AllClear()
	{
		// Swaps in a new dictionary rather than clearing the old one, so arrays taken earlier from
		// BillingStatus are unaffected.
		this.billingStatus = new Dictionary<string, BillingStatus>();
	}

	public BillingStatus GetTransaction(string bid) {
		BillingStatus status;
		if(this.billingStatus.TryGetValue(bid, out status) == false) {
			return null;
		}
		return status;
	}

	public BillingStatus AddTransaction(string bid) {
		// A duplicate ID returns null and leaves the existing record alone. Two IDs made by
		// CreateBillingID for the same player in the same second collide in this way.
		BillingStatus status = GetTransaction(bid);
		if(status != null) {
			// already exists
			return null;
		}
		
		// new instance
		status = new BillingStatus(bid);
		this.billingStatus.Add(bid, status);
		return status;
	}

	public void CloseTransaction(string bid) 
	{
		// Unknown IDs are ignored.
		if(this.billingStatus.ContainsKey(bid)) {
			// remove the transaction.
			this.billingStatus.Remove(bid);
		}
	}

	public void Deserialize(List<KeyValuePair<string,string>> list) {
		// BillingID is the starter key.
		foreach(KeyValuePair<string,string> kv in list) {
			if(kv.Key == "billingID") {
				BillingStatus bs = new BillingStatus(kv.Value);
				if(bs != null) {
					bs.Deserialize(list);
					if(billingStatus.ContainsKey(kv.Value) == false) {
						// register the loaded billing data
						billingStatus.Add(kv.Value, bs);
					}
				}
				return;
			}
		}
	}

	public static bool ValidCheckBillingID(string playerid,string bid)
	{
		// True only when bid is longer than playerid and starts with it: for "p1", "p1X" passes,
		// but "p1" itself and "p2X" fail.
		int length = playerid.Length;
		if(length >= bid.Length) {
			return false;
		}
		if(bid.IndexOf(playerid, 0, length) != 0) {
			return false;
		}
		return true;
	}

	public static string CreateBillingID(string playerid,DateTime date)
	{
		// Appends the time as 14 invariant digits (year, month, day, hour, minute, second), so the
		// result passes ValidCheckBillingID for the same player ID.
		string bid = string.Format("{0}{1}",playerid,date.ToString(DateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo));
		return bid;
	}
}
