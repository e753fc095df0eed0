// Stand-in for Unity IAP (UnityEngine.Purchasing): the store configuration the game builds before initialising.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// A billing back end the configuration is built for.
    /// </summary>
    public interface IPurchasingModule
    {
    }

    /// <summary>
    /// The platform's standard billing module; here the unpaid billing stand-in.
    /// </summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;

        StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
            {
                instance = new StandardPurchasingModule();
            }
            return instance;
        }
    }

    /// <summary>
    /// Collects the product definitions handed to UnityPurchasing.Initialize.
    /// </summary>
    public class ConfigurationBuilder
    {
        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }

        internal List<ProductDefinition> products { get; } = new List<ProductDefinition>();
    }
}
