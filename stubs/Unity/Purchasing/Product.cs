// Stand-in for Unity IAP (UnityEngine.Purchasing): the product types the game's store code uses.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// How the store treats a product once bought.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    /// <summary>
    /// The id a product is registered with.
    /// </summary>
    public class ProductDefinition
    {
        public string id { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    /// <summary>
    /// A product of the store; transactionID is set by the purchase that bought it.
    /// </summary>
    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    /// <summary>
    /// The products the store was initialised with.
    /// </summary>
    public class ProductCollection
    {
        readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal void Add(Product product)
        {
            byId[product.definition.id] = product;
        }

        /// <summary>
        /// The product with this id, or null when none was registered.
        /// </summary>
        public Product WithID(string id)
        {
            Product product;
            return id != null && byId.TryGetValue(id, out product) ? product : null;
        }
    }
}
