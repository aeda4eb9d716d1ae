using System;
using NordaLin.Model;

namespace NordaLin.Presentation
{
    internal interface IConsoleVM
    {
        event Action<Status> StatusChanged;
        /// <summary>
        /// Asked before connecting; false cancels the connection.
        /// </summary>
        event Func<bool> BeforeConnect;
    }
}
