/*
 * Stand-in for the viewer's 3D document, view, scene nodes and markup notes. A scene file holds one
 * part a line, "name;x0;y0;z0;x1;y1;z1" in mm with ";hidden" at the end for a hidden part; each part
 * is the box between those corners, and its id is its line number. The root node is an assembly
 * named after the file that holds the parts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Pellenix.mg;
using Pellenix.SpinFirePro;
using Pellenix.XView3D;

namespace ViewerHost
{
    /// <summary>
    /// SceneDocument hands out its SceneView as the viewer object, and that view serves every scene
    /// call. Node ids and reference frame indexes count from 1. A point pick takes effect only
    /// after PickingType("POINTS"). Inserting a note refreshes the view, so its Refreshed listeners
    /// can redraw.
    /// </summary>
    public class SceneDocument : ISFReaderDocument
    {
        public readonly SceneView View;

        public SceneDocument(SceneView view)
        {
            View = view;
        }

        public object GetViewerObject()
        {
            return View;
        }
    }

    public class SceneView : XView, SF_ReferenceFrames
    {
        public readonly SceneNode Root;
        public readonly List<SceneNote> Notes = new List<SceneNote>();
        public event Action Refreshed;
        private readonly SF_ReferenceFrame world = new WorldFrame();
        private string picking = "NONE";
        private SF_Point picked;

        public SceneView(string path)
        {
            List<SceneNode> parts = File.ReadAllLines(path).Where(line => line.Trim() != "")
                .Select(line => new SceneNode(line.Split(';'))).ToList();
            Root = new SceneNode(Path.GetFileNameWithoutExtension(path), parts);
        }

        public void PickingType(string type)
        {
            picking = type;
        }

        /// <summary>
        /// While picking points, takes the centre of the part's box as the picked point.
        /// </summary>
        public bool Pick(int id)
        {
            if (picking != "POINTS")
                return false;
            SceneNode part = Root.Children[id - 1];
            picked = new SF_Point { x = (part.Min[0] + part.Max[0]) / 2, y = (part.Min[1] + part.Max[1]) / 2, z = (part.Min[2] + part.Max[2]) / 2 };
            return true;
        }

        public object PickGetPoint()
        {
            return picked;
        }

        public void Refresh()
        {
            Refreshed?.Invoke();
        }

        public ISF_Node SceneGetRootNode()
        {
            return Root;
        }

        public ISF_Node SceneGetNodeFromID(int id)
        {
            return Root.Children[id - 1];
        }

        public object SceneCreateMarkup(string type)
        {
            return type == "Note" ? new SceneNote() : null;
        }

        public void SceneInsertMarkup(object markup)
        {
            Notes.Add((SceneNote)markup);
            Refresh();
        }

        public SF_ReferenceFrames ReferenceFrames => this;

        public SF_ReferenceFrame this[int index] => index == 1 ? world : null;

        private class WorldFrame : SF_ReferenceFrame
        {
        }
    }

    public class SceneNode : ISF_Node
    {
        public readonly List<SceneNode> Children;
        public readonly double[] Min = new double[3];
        public readonly double[] Max = new double[3];
        private readonly bool hidden;

        public SceneNode(string name, List<SceneNode> children)
        {
            Name = name;
            Children = children;
        }

        public SceneNode(string[] fields)
        {
            Name = fields[0];
            for (int i = 0; i < 3; i++)
            {
                double a = double.Parse(fields[1 + i], CultureInfo.InvariantCulture);
                double b = double.Parse(fields[4 + i], CultureInfo.InvariantCulture);
                Min[i] = Math.Min(a, b);
                Max[i] = Math.Max(a, b);
            }
            hidden = fields.Length > 7 && fields[7].Trim() == "hidden";
        }

        public string Name { get; }

        /// <summary>
        /// The box's volume in mm3, exact whatever the precision.
        /// </summary>
        public double GetVolume(double precision)
        {
            return (Max[0] - Min[0]) * (Max[1] - Min[1]) * (Max[2] - Min[2]);
        }

        public bool IsHidden()
        {
            return hidden;
        }

        public bool IsAssembly()
        {
            return Children != null;
        }

        /// <summary>
        /// The box's corners in the world frame, the only frame there is.
        /// </summary>
        public void GetMinMax(SF_Point pIminP, SF_Point pImaxP, SF_ReferenceFrame pIrf)
        {
            pIminP.x = Min[0];
            pIminP.y = Min[1];
            pIminP.z = Min[2];
            pImaxP.x = Max[0];
            pImaxP.y = Max[1];
            pImaxP.z = Max[2];
        }

        public int ChildrenCount => Children.Count;

        public object this[int index] => Children[index - 1];

        public override string ToString()
        {
            return Name + (hidden ? " (hidden)" : "");
        }
    }

    public class SceneNote : SF_MarkupNote
    {
        public string Text = "";
        public string XText = "";
        public SF_Point Point = new SF_Point();
        public SF_Point Position = new SF_Point();

        public void SetText(string text)
        {
            Text = text;
        }

        public void SetXText(string text)
        {
            XText = text;
        }

        public void SetPoint(double x, double y, double z)
        {
            Point = new SF_Point { x = x, y = y, z = z };
        }

        public void SetPosition(double x, double y, double z)
        {
            Position = new SF_Point { x = x, y = y, z = z };
        }

        public bool StayFront { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2}) at ({3}, {4}, {5}): {6} | {7}",
                Point.x, Point.y, Point.z, Position.x, Position.y, Position.z, Text.Replace("\n", " "), XText.Replace("\n", " "));
        }
    }
}
