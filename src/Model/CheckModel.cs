/*
 * A bindable check result that raises change notifications through MvvmLight's Set. Setting
 * IsHasErrors also sets Status to "Incorrect" or "Ok", so Status follows the error flag.
 */
using GalaSoft.MvvmLight;

namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    public class CheckModel : ViewModelBase
    {
        private bool ishasErrors;
        public bool IsHasErrors
        {
            get
            {
                return ishasErrors;
            }

            set
            {
                // Status is reassigned on every set, but its notification fires only when the text
                // actually changes.
                if (value)
                    Status = "Incorrect";
                else
                    Status = "Ok";

                Set(ref ishasErrors, value);
            }
        }

        private string name;
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                Set(ref name, value);
            }
        }

        private string status;
        public string Status
        {
            get
            {
                return status;
            }

            set
            {
                Set(ref status, value);
            }
        }

    }
}
