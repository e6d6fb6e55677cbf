/*
 * Declares an empty public class in the RateUs namespace, with no members.
 */
namespace RateUs
{
    public class CloudScripteRateUsHandler
    {
    }
}
