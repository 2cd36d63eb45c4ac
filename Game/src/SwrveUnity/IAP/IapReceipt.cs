namespace SwrveUnity.IAP
{
    /// <summary>
    /// IAP receipts differ depending on the store they come from.
    /// The classes derived from this one will store and verify the receipt. 
    /// </summary>
	public interface IapReceipt {
        /**
        * Returns Base64 encoded receipt.
        */
		string GetBase64EncodedReceipt();
    }
}
