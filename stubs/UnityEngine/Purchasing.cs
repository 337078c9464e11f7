// Stand-in for Unity IAP (UnityEngine.Purchasing): products, and a store that answers unpaid unless a test makes it pay.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly ProductType type;

        public ProductDefinition(string i_Id, ProductType i_Type)
        {
            id = i_Id;
            type = i_Type;
        }
    }

    public class Product
    {
        public readonly ProductDefinition definition;

        public Product(ProductDefinition i_Definition)
        {
            definition = i_Definition;
        }
    }

    /// <summary>
    /// The app store: no payment ever goes through here, so every purchase and restore comes back
    /// unpaid; only a test may switch it to paying.
    /// </summary>
    public static class Store
    {
        private static bool s_Pays;
        private static readonly List<Product> s_Bought = new List<Product>();

        /// <summary>
        /// For tests only: purchases are paid, and restores hand back what was bought meanwhile.
        /// </summary>
        public static void SetPaysForTest(bool i_Pays)
        {
            s_Pays = i_Pays;
            s_Bought.Clear();
        }

        public static void Purchase(ProductDefinition i_Definition, Action<Product> i_OnPaid)
        {
            Console.WriteLine("purchase " + i_Definition.id + (s_Pays ? ": paid" : ": not paid"));
            if (s_Pays)
            {
                Product product = new Product(i_Definition);
                s_Bought.Add(product);
                i_OnPaid(product);
            }
        }

        public static void Restore(Action<Product> i_OnRestored)
        {
            if (!s_Pays || s_Bought.Count == 0)
            {
                Console.WriteLine("restore: nothing restored");
                return;
            }
            foreach (Product product in s_Bought.ToArray())
            {
                Console.WriteLine("restore: " + product.definition.id + " restored");
                i_OnRestored(product);
            }
        }
    }
}
