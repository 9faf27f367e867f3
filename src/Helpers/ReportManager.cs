/*
 * A plain class that is not a component and declares no members.
 */
namespace RalroLix.Helpers
{
    public class ReportManager
    {
    }
}
