using System.Windows.Forms;

namespace Prolog
{
    internal interface IEntityEditor 
    {
        object entity { get; set; }
    }



    /// <summary>
    /// Interface for new-entity wizards (dialogs)
    /// </summary>
    public interface INewEntityWizard
    {
        /// <summary>
        /// Matches the Form.ShowDialog signature, so a wizard form satisfies it directly.
        /// </summary>
        DialogResult ShowDialog();

        /// <summary>
        /// Returned after DialogResult.OK is obtained.
        /// Holds the primary key identifier of the new Entity.
        /// </summary>
        object NewObjectId { get ; }
    }
}
