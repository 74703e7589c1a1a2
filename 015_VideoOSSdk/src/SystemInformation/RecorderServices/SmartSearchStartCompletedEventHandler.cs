using System.CodeDom.Compiler;

namespace VideoOS.Sdk.SystemInformation.RecorderServices
{
    /// <summary>
    /// Represents the method that will handle the SmartSearchStartCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SmartSearchStartCompletedEventHandler(object sender, SmartSearchStartCompletedEventArgs e);
}
