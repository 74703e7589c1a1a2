using System;
using System.ComponentModel;
using System.Windows;
using DrawControl;
using RalleBex.Data;

namespace RalleBex.SearchControl
{
  /// <summary>
  /// Dialog around DrawAreaControl for one sensor: Accept stores the drawing in the sensor and
  /// returns true, Cancel (or closing the window) puts the sensor's area back and returns false.
  /// </summary>
  public class DrawDetectionAreaWindow : Window
  {
    private readonly DrawAreaControl DrawArea_ = new DrawAreaControl();

    public DrawDetectionAreaWindow(VideoSensor sensor, bool isPolygon)
    {
      DrawArea_.InitControl(sensor, isPolygon);
      DrawArea_.DrawFinished_ += DrawArea_DrawFinished;
      Title = sensor.Name;
      Content = DrawArea_;
      SizeToContent = SizeToContent.WidthAndHeight;
      WindowStartupLocation = WindowStartupLocation.CenterScreen;
    }

    private void DrawArea_DrawFinished(object sender, EventArgs e)
    {
      DialogResult = !DrawArea_.IsCanceled;
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      if (DialogResult == null)
      {
        DrawArea_.LoadCurrentArea(true);
      }
      base.OnClosing(e);
    }
  }
}
