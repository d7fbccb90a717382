using System;

namespace SelreLix.Core.Services
{
    public class ExceptionCaughtEventArgs : EventArgs
    {
    }
}
