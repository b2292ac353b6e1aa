/*
 * Parses a size value from its string form as an int and passes it to the Owner's
 * CheckContainerSize. A null value is ignored.
 */
namespace TwitterInAnApp
{
    public class ExtendedNotificationHandler
    {
        ExtendedAlert owner;
        public ExtendedAlert Owner { get => owner; set => owner = value; }

        public void SizeWindow(object newSize)
        {
            if (newSize != null)
            {
                Owner.CheckContainerSize(int.Parse(newSize.ToString()));
            }
        }
    }
}
