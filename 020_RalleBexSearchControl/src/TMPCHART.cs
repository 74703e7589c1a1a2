namespace ChartControl { public class StatisticsControl : System.Windows.Controls.Border { } }
