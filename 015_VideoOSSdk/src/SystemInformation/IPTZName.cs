/*
 * Internal contract for a type whose name can be both read and replaced.
 */
using System;

namespace VideoOS.Sdk.SystemInformation
{
    internal interface IPTZName
    {
        String Name { get; set; }
    }
}
