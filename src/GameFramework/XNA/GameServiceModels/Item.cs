using System.Collections.Generic;

namespace MelraRel.Android.GameFramework.XNA.GameServiceModels
{
    /// <summary>
    /// A product of the store: its price and name as shown, its product id (Description) and what it gives.
    /// </summary>
    public class Item
    {
        public double Price { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public List<Goods> GoodsList { get; set; }
    }
}
