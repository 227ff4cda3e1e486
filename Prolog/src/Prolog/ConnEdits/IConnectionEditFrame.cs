/*
 * Edit frames report validity with an error text through out parameters, and copy their values
 * onto a Bus.
 */
using DbServices;
using System.Windows.Forms;

namespace Prolog.ConnEdits
{
    public interface IConnectionEditFrame
    {
        void ValidateValues( out bool valid, out string errorText ) ;

        void SetBusProps(Bus bus);
    }
}
