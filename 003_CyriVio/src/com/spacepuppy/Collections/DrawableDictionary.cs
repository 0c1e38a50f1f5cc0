/*
 * Declares an empty abstract base class with no members.
 */
namespace com.spacepuppy.Collections
{
    public abstract class DrawableDictionary
    {
    }
}
