// Stand-in for Unity IAP's products (a billing service that answers unpaid): only a test's own call makes a Product with a receipt; see README.md.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { Unknown }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public string receipt { get; private set; }
        public string transactionID { get; private set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }

        public Product(string id, string receipt = null, string transactionID = null)
        {
            definition = new ProductDefinition(id, id);
            this.receipt = receipt;
            this.transactionID = transactionID;
        }
    }
}
