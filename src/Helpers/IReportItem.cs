/*
 * A report item hands back its values as an untyped object array.
 */
namespace RalroLix.Helpers
{
    public interface IReportItem
    {
        object[] ReturnValues();
    }
}
