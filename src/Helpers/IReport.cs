/*
 * Declares no members, so it serves only as a marker type.
 */
namespace RalroLix.Helpers
{
    public interface IReport
    {
    }
}
