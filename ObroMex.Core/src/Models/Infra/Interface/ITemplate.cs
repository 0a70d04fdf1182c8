namespace ObroMex.Core.Models.Infra.Interface
{
    /// <summary>
    /// Marks a row of the reports browser: a report or an upgrade teaser, each shown with its own template.
    /// </summary>
    public interface ITemplate
    {
    }
}
