using System;

namespace Callanor
{
    /// <summary>
    /// What a dialog shows and the callbacks of its confirm and cancel buttons.
    /// </summary>
    public class DialogParams
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public Action OnClickConfirm { get; set; }

        public Action OnClickCancel { get; set; }
    }
}
