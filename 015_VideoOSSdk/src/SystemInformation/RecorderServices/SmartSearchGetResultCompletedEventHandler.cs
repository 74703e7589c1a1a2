using System.CodeDom.Compiler;

namespace VideoOS.Sdk.SystemInformation.RecorderServices
{
    /// <summary>
    /// Represents the method that will handle the SmartSearchGetResultCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SmartSearchGetResultCompletedEventHandler(object sender, SmartSearchGetResultCompletedEventArgs e);
}
