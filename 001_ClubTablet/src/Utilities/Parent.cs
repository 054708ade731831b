/*
 * Plain field holder for a parent's name and postal address.
 */
namespace ClubTablet.Utilities
{
    public class Parent
    {
        public string FirstName;
        public string LastName;
        public string Street;
        public string PostalCode;
        public string Country;
        public string City;
    }
}
