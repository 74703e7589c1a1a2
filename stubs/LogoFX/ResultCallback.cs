// Stand-in for LogoFX's asynchronous result callbacks (namespace LogoFX.Async), which no package
// serves: the callback an asynchronous call hands its outcome to, with or without a value.
using System;

namespace LogoFX.Async
{
    /// <summary>
    /// Called when an operation without a value ends; error is null on success.
    /// </summary>
    public delegate void ResultCallback(Exception error);

    /// <summary>
    /// Called when an operation ends with its result; error is null on success.
    /// </summary>
    public delegate void ResultCallback<T>(T result, Exception error);
}
