// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices.MessageBoxIcon: the icon of a Guide message box.
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        /// <summary>
        /// Only None here; XNA also has Error, Warning and Alert.
        /// </summary>
        None
    }
}
