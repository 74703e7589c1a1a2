using System;
using System.ComponentModel;
using System.Windows;
using DrawControl;
using RalleBex.Data;

namespace RalleBex.SearchControl
{
  /// <summary>
  /// Takes the user through the sensors one after another, each in a new DrawAreaControl. Accept
  /// stores the drawing and moves to the next sensor; Cancel puts the current sensor's area back
  /// and ends the round.
  /// </summary>
  public class DrawDetectionAreaManager : Window
  {
    private readonly VideoSensor[] Sensors_;
    private readonly bool IsPolygon_;
    private int SensorIndex_ = -1;
    private DrawAreaControl DrawArea_;

    public DrawDetectionAreaManager(VideoSensor[] sensors, bool isPolygon)
    {
      Sensors_ = sensors;
      IsPolygon_ = isPolygon;
      SizeToContent = SizeToContent.WidthAndHeight;
      WindowStartupLocation = WindowStartupLocation.CenterScreen;
      LoadNextSensor();
    }

    private void LoadNextSensor()
    {
      SensorIndex_++;
      if (SensorIndex_ >= Sensors_.Length)
      {
        DialogResult = true;
        return;
      }
      DrawArea_ = new DrawAreaControl();
      DrawArea_.InitControl(Sensors_[SensorIndex_], IsPolygon_);
      DrawArea_.DrawFinished_ += DrawArea_DrawFinished;
      Title = string.Format("{0} ({1}/{2})", Sensors_[SensorIndex_].Name, SensorIndex_ + 1, Sensors_.Length);
      Content = DrawArea_;
    }

    private void DrawArea_DrawFinished(object sender, EventArgs e)
    {
      if (DrawArea_.IsCanceled)
      {
        DialogResult = false;
        return;
      }
      LoadNextSensor();
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      if (DialogResult == null && DrawArea_ != null)
      {
        DrawArea_.LoadCurrentArea(true);
      }
      base.OnClosing(e);
    }
  }
}
