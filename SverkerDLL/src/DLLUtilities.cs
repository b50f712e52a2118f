
/*
 * Declares an empty public class whose only member is a parameterless constructor.
 */
namespace SverkerDLL
{
    public class DLLUtilities
    {
        public DLLUtilities()
        {
        }
    }
}
