namespace MelraRel.Android.GameFramework.XNA.GameCenter.Models
{
    /// <summary>
    /// A bought item delivered to the game (AEGame.OnPropertyUsed); Name is the store's product id.
    /// </summary>
    public class PurchasedProperty
    {
        public string Name { get; set; }
    }
}
