// Example of the JallaNia.Jpeg2000 library: a JuGeMuViewer in a RegionCanvas with one
// RegionDefiner over the image. Usage: RegionExample.exe page.jp2 x y width height
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JallaNia.Jpeg2000;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var form = new Form { Text = "RegionExample", ClientSize = new Size(640, 480) };
        var viewer = new JuGeMuViewer { Dock = DockStyle.Fill, MouseMode = JuGeMuViewer.MouseModeType.SelectRegion };
        form.Controls.Add(viewer);
        var canvas = new RegionCanvas(viewer);
        viewer.RegionSelected += (s, e) => Console.WriteLine("selected: " + e.SelectedSrcRegion);
        form.Shown += (s, e) =>
        {
            viewer.SizeMode = JuGeMuViewer.SizeModeType.FitWindow;
            viewer.FilePath = args[0];
            int[] r = args.Skip(1).Select(int.Parse).ToArray();
            var region = new RegionDefiner(new Rectangle(r[0], r[1], r[2], r[3]), canvas);
            region.RegionChanged += (s2, e2) => Console.WriteLine("region: " + region.Region);
        };
        Application.Run(form);
    }
}
