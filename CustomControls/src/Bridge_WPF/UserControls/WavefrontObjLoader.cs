/*
 * Parses a .obj file line by line into file-wide position, texture and normal lists, and turns
 * each face into triangles in the current MeshGeometry3D. A new mesh starts after o, g or usemtl,
 * so each mesh carries exactly one material. Material libraries are read into a
 * name-to-DiffuseMaterial dictionary, which usemtl then looks up. All parsing state lives in
 * instance fields that LoadObjFile resets at its start, so one loader can be reused for several
 * files, one at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace Bridge_WPF.UserControls
{
    /// <summary>
    /// Reads a Wavefront .obj file (v, vt, vn, f, o/g, usemtl; materials from its mtllib with Kd,
    /// d and map_Kd) into a ModelVisual3DWithName named after the file. The geometry sits in the
    /// result's Children, centred and scaled to 2 units, so the caller may use the result's own
    /// Content, e.g. for lights.
    /// </summary>
    public class WavefrontObjLoader
    {
        /// <summary>
        /// Shared by all loads. It is used for faces before any usemtl and for material names that
        /// were not found.
        /// </summary>
        private static readonly Material DefaultMaterial = new DiffuseMaterial(Brushes.LightGray);

        /// <summary>
        /// These lists cover the whole file, because face references index the whole file and not
        /// the current mesh.
        /// </summary>
        private readonly List<Point3D> positions = new List<Point3D>();
        private readonly List<Point> textureCoordinates = new List<Point>();
        private readonly List<Vector3D> normals = new List<Vector3D>();
        private readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();

        private Model3DGroup group;
        private MeshGeometry3D mesh;
        /// <summary>
        /// Maps a corner's text, such as "3/1/2", to its index in the current mesh, so a repeated
        /// corner reuses one vertex. It is replaced whenever a new mesh starts.
        /// </summary>
        private Dictionary<string, int> meshVertices;
        private Material material = DefaultMaterial;

        public ModelVisual3DWithName LoadObjFile(string path)
        {
            positions.Clear();
            textureCoordinates.Clear();
            normals.Clear();
            materials.Clear();
            group = new Model3DGroup();
            mesh = null;
            material = DefaultMaterial;
            // The .obj file's folder, against which mtllib names are resolved.
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));

            foreach (string line in File.ReadAllLines(path))
            {
                // Splitting on spaces and tabs with empty entries removed tolerates repeated
                // whitespace. Keywords not listed in the switch fall through and are ignored.
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("#"))
                {
                    continue;
                }
                switch (parts[0])
                {
                    case "v":
                        // A v line with fewer than three numbers throws here. Numbers use the
                        // invariant culture, so "0.5" parses on any system.
                        positions.Add(new Point3D(Number(parts[1]), Number(parts[2]), Number(parts[3])));
                        break;
                    case "vt":
                        // .obj counts v upwards from the bottom of the texture, WPF downwards from the top.
                        textureCoordinates.Add(new Point(Number(parts[1]), 1 - (parts.Length > 2 ? Number(parts[2]) : 0)));
                        break;
                    case "vn":
                        normals.Add(new Vector3D(Number(parts[1]), Number(parts[2]), Number(parts[3])));
                        break;
                    case "f":
                        AddFace(parts);
                        break;
                    case "o":
                    case "g":
                        // Clearing mesh makes the next face open a new mesh, while the current
                        // material stays.
                        mesh = null;
                        break;
                    case "usemtl":
                        Material used;
                        // An unknown name falls back to DefaultMaterial. A material is found only
                        // if its mtllib line came earlier in the file.
                        material = parts.Length > 1 && materials.TryGetValue(parts[1], out used) ? used : DefaultMaterial;
                        mesh = null;
                        break;
                    case "mtllib":
                        // Everything after the keyword is taken as one file name, so a name
                        // containing spaces still resolves.
                        string library = Path.Combine(folder, line.Trim().Substring("mtllib".Length).Trim());
                        if (File.Exists(library))
                        {
                            ReadMaterials(library);
                        }
                        break;
                }
            }

            // Centred on the origin with its longest side 2 units, so the 3D view's fixed camera
            // shows any model whole whatever units the file uses.
            Rect3D bounds = group.Bounds;
            if (!bounds.IsEmpty)
            {
                // Example: bounds of 10 by 4 by 2 give a scale of 0.2, so the longest side becomes
                // 2. The 1e-9 floor keeps the division finite when every side is zero.
                double scale = 2 / Math.Max(bounds.SizeX, Math.Max(bounds.SizeY, Math.Max(bounds.SizeZ, 1e-9)));
                Transform3DGroup fit = new Transform3DGroup();
                // Transform3DGroup applies its children in order: the box centre moves to the
                // origin first, and only then is scaled about it.
                fit.Children.Add(new TranslateTransform3D(-(bounds.X + bounds.SizeX / 2), -(bounds.Y + bounds.SizeY / 2), -(bounds.Z + bounds.SizeZ / 2)));
                fit.Children.Add(new ScaleTransform3D(scale, scale, scale));
                group.Transform = fit;
            }

            ModelVisual3DWithName result = new ModelVisual3DWithName { Name = Path.GetFileNameWithoutExtension(path) };
            result.Children.Add(new ModelVisual3D { Content = group });
            return result;
        }

        /// <summary>
        /// A face is a polygon of v, v/vt, v//vn or v/vt/vn references (1-based, or negative
        /// counting back from the last), cut into a fan of triangles.
        /// </summary>
        private void AddFace(string[] parts)
        {
            // A mesh is created only when a face arrives, so o, g or usemtl lines with no faces
            // after them add nothing to the group.
            if (mesh == null)
            {
                mesh = new MeshGeometry3D();
                meshVertices = new Dictionary<string, int>();
                // The back material is the same as the front, so faces show from both sides
                // whatever their winding.
                group.Children.Add(new GeometryModel3D(mesh, material) { BackMaterial = material });
            }
            List<int> corners = new List<int>();
            for (int i = 1; i < parts.Length; i++)
            {
                int index;
                // The cache key is the raw text, so "5" and "-1" naming the same position still
                // become separate vertices.
                if (!meshVertices.TryGetValue(parts[i], out index))
                {
                    string[] refs = parts[i].Split('/');
                    index = mesh.Positions.Count;
                    mesh.Positions.Add(positions[Reference(refs[0], positions.Count)]);
                    if (refs.Length > 1 && refs[1].Length > 0)
                    {
                        mesh.TextureCoordinates.Add(textureCoordinates[Reference(refs[1], textureCoordinates.Count)]);
                    }
                    if (refs.Length > 2 && refs[2].Length > 0)
                    {
                        mesh.Normals.Add(normals[Reference(refs[2], normals.Count)]);
                    }
                    meshVertices.Add(parts[i], index);
                }
                corners.Add(index);
            }
            // Fan triangulation: corners a b c d give (a,b,c) and (a,c,d). n corners give n-2
            // triangles, and fewer than three give none.
            for (int i = 1; i + 1 < corners.Count; i++)
            {
                mesh.TriangleIndices.Add(corners[0]);
                mesh.TriangleIndices.Add(corners[i]);
                mesh.TriangleIndices.Add(corners[i + 1]);
            }
        }

        /// <summary>
        /// The values read so far belong to the current newmtl. They are saved by AddMaterial when
        /// the next newmtl appears, or at the end of the file.
        /// </summary>
        private void ReadMaterials(string library)
        {
            string folder = Path.GetDirectoryName(library);
            string name = null;
            Color colour = Colors.LightGray;
            double opacity = 1;
            string texture = null;
            foreach (string line in File.ReadAllLines(library))
            {
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                {
                    continue;
                }
                switch (parts[0])
                {
                    case "newmtl":
                        // At the first newmtl, name is still null, so AddMaterial returns without
                        // adding anything.
                        AddMaterial(name, colour, opacity, texture);
                        name = parts.Length > 1 ? parts[1] : string.Empty;
                        colour = Colors.LightGray;
                        opacity = 1;
                        texture = null;
                        break;
                    case "Kd":
                        // Example: "Kd 1 0.5 0" gives 255, 128, 0.
                        colour = Color.FromRgb(Channel(parts[1]), Channel(parts[2]), Channel(parts[3]));
                        break;
                    case "d":
                        opacity = Number(parts[1]);
                        break;
                    case "map_Kd":
                        // The last token is taken, so any options written before the file name are
                        // skipped.
                        texture = Path.Combine(folder, parts[parts.Length - 1]);
                        break;
                }
            }
            AddMaterial(name, colour, opacity, texture);
        }

        private void AddMaterial(string name, Color colour, double opacity, string texture)
        {
            if (name == null)
            {
                return;
            }
            // A texture is used only when its file exists. Otherwise the Kd colour is used, and
            // the opacity applies in both cases.
            Brush brush = texture != null && File.Exists(texture)
                ? (Brush)new ImageBrush(new BitmapImage(new Uri(texture))) { ViewportUnits = BrushMappingMode.Absolute, TileMode = TileMode.Tile }
                : new SolidColorBrush(colour);
            brush.Opacity = opacity;
            // A name defined again replaces the earlier material.
            materials[name] = new DiffuseMaterial(brush);
        }

        private static int Reference(string text, int count)
        {
            int value = int.Parse(text, CultureInfo.InvariantCulture);
            // Turns a 1-based or negative reference into a 0-based index. Example with count 10:
            // "3" gives 2 and "-1" gives 9.
            return value < 0 ? count + value : value - 1;
        }

        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static byte Channel(string text)
        {
            // The value is clamped to 0..1 before scaling, so 1.2 gives 255 and -0.1 gives 0.
            return (byte)Math.Round(Math.Max(0, Math.Min(1, Number(text))) * 255);
        }
    }
}
