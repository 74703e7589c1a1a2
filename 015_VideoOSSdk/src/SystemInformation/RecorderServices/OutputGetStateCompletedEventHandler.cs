using System.CodeDom.Compiler;

namespace VideoOS.Sdk.SystemInformation.RecorderServices
{
    /// <summary>
    /// Represents the method that will handle the OutputGetStateCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void OutputGetStateCompletedEventHandler(object sender, OutputGetStateCompletedEventArgs e);
}
