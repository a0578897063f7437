/*
 * Marker type for ValueCopyFormatter.Serialize(source, target): fields marked
 * [NonCopyValue(typeof(CopyValueIdentifier))] (or [NonCopyValue]) are left out of that copy.
 */
namespace BRIVONOR
{
    public class CopyValueIdentifier
    {
    }
}
