// Stand-in for the maker's logging interface (no registry serves it); the tool hands its logger in.
using System;

namespace CytaLin.Commons.Interfaces
{
    public interface ICytaLin
    {
        void Error(string message, Exception exception);
    }
}
