// Stand-in for the maker's logging interface, which no registry serves; the tool's program hands its logger in.
using System;

namespace CytaLin.Commons.Interfaces
{
    public interface ICytaLin
    {
        void Error(string message, Exception exception);
    }
}
