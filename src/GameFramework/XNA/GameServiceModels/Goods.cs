namespace MelraRel.Android.GameFramework.XNA.GameServiceModels
{
    /// <summary>
    /// What a product gives: Amount of the goods Id.
    /// </summary>
    public class Goods
    {
        public int Id { get; set; }

        public int Amount { get; set; }
    }
}
