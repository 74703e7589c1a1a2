using System.CodeDom.Compiler;
using System.ComponentModel;

namespace VideoOS.Sdk.SystemInformation.RecorderServices
{
    /// <summary>
    /// Represents the method that will handle the ControlLiveStreamCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void ControlLiveStreamCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the GetVersionCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetVersionCompletedEventHandler(object sender, GetVersionCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the InputGetStateCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void InputGetStateCompletedEventHandler(object sender, InputGetStateCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the JPEGGetAtCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void JPEGGetAtCompletedEventHandler(object sender, JPEGGetAtCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the JPEGGetAtOrAfterCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void JPEGGetAtOrAfterCompletedEventHandler(object sender, JPEGGetAtOrAfterCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the JPEGGetAtOrBeforeCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void JPEGGetAtOrBeforeCompletedEventHandler(object sender, JPEGGetAtOrBeforeCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the MulticastContinueCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void MulticastContinueCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the MulticastStartCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void MulticastStartCompletedEventHandler(object sender, MulticastStartCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the MulticastStopCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void MulticastStopCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the OutputActivateCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void OutputActivateCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the OutputDeactivateCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void OutputDeactivateCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the OutputTriggerCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void OutputTriggerCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PTZCenterCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void PTZCenterCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PTZGetAbsolutePositionCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void PTZGetAbsolutePositionCompletedEventHandler(object sender, PTZGetAbsolutePositionCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PTZMoveAbsoluteCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void PTZMoveAbsoluteCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PTZMoveHomeCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void PTZMoveHomeCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PTZMoveRelativeCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void PTZMoveRelativeCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PTZMoveStartCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void PTZMoveStartCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PTZMoveStopCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void PTZMoveStopCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PTZRectangleCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void PTZRectangleCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PresetGetListCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void PresetGetListCompletedEventHandler(object sender, PresetGetListCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PresetMoveToCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void PresetMoveToCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the PresetSetCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void PresetSetCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SendDriverCommandCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SendDriverCommandCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SequencesGetAroundCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SequencesGetAroundCompletedEventHandler(object sender, SequencesGetAroundCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SequencesGetAroundWithSpanCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SequencesGetAroundWithSpanCompletedEventHandler(object sender, SequencesGetAroundWithSpanCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SequencesGetCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SequencesGetCompletedEventHandler(object sender, SequencesGetCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SequencesGetTypesCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SequencesGetTypesCompletedEventHandler(object sender, SequencesGetTypesCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SmartSearchCancelCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SmartSearchCancelCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the StartRecordingCompleted event of the recorder service.
    /// </summary>
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void StartRecordingCompletedEventHandler(object sender, StartRecordingCompletedEventArgs e);
}
