/*
 * Wraps a structural material and a shell type as Grasshopper data that is saved as text. Each one
 * writes its ToString result into a "ReferenceData" chunk and rebuilds its value on Read through a
 * Parse method that catches exceptions. On a parse failure the material falls back to null and
 * Read reports failure. The shell type falls back to ShellThin and Read still reports success.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI;

using Rhino.Display;
using GH_IO.Serialization;

using Rhino.Geometry;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

using DALSALIO.Structure;
using DALSALIO.Structure.SAP;
using DALSALIO.Structure.StructLoads;

namespace DALSALIO.GH.Structure
{
    public class GH_StructMaterial : GH_Goo<StructMaterial>
    {
        public GH_StructMaterial()
        {
            // New wrappers start from StructMaterial.Default().
            Value = StructMaterial.Default();
        }
        internal GH_StructMaterial(StructMaterial r)
            : base(r)
        {

        }

        internal GH_StructMaterial(GH_StructMaterial mat)
            : base(mat)
        {

        }

        internal StructMaterial Parse(string str)
        {
            // Any exception from SapMaterial.Parse is caught and turned into a null result.
            try
            {
                return SapMaterial.Parse(str);
            }
            catch (Exception exc)
            {

            }

            return null;
        }

        public override string ToString()
        {
            // A null material is written as an empty string, since Write stores this text.
            if (Value != null) return Value.ToString();
            return "";
        }

        public override IGH_Goo Duplicate()
        {
            return new GH_StructMaterial(this);
        }

        public override bool IsValid
        {
            get { return true; }
        }

        public override string TypeDescription
        {
            get { return "Standard Structural Material"; }
        }

        public override string TypeName
        {
            get { return "StrMat"; }
        }

        public override bool Read(GH_IReader reader)
        {
            GH_IReader chunk = reader.FindChunk("ReferenceData");

            // Value is overwritten even when parsing fails, so a failed read leaves Value null and
            // returns false; a missing chunk returns false with Value untouched.
            if (chunk != null)
            {
                string read = chunk.GetString("StructMaterial");
                Value = Parse(read);

                return Value != null;
            }

            return false;
        }

        public override bool Write(GH_IWriter writer)
        {
            GH_IWriter chunk = writer.CreateChunk("ReferenceData");
            chunk.SetString("StructMaterial", ToString());

            return true;
        }
    }

    public class GH_AreaPropType : GH_Goo<ShellType>
    {
        public GH_AreaPropType()
        {
            Value = ShellType.ShellThin;
        }
        internal GH_AreaPropType(ShellType r)
            : base(r)
        {

        }

        /// <summary>
        /// ShellType is an enum, so the new wrapper gets its own copy of the value.
        /// </summary>
        internal GH_AreaPropType(GH_AreaPropType type)
            : base(type.Value)
        {

        }

        /// <summary>
        /// Enum.Parse matches member names case-sensitively and also accepts numeric text, so
        /// "ShellThin" parses to ShellType.ShellThin. A null or unknown name throws, and the catch
        /// maps it to ShellThin.
        /// </summary>
        internal ShellType Parse(string str)
        {
            try
            {
                return (ShellType)Enum.Parse(typeof(ShellType), str);
            }
            catch (Exception exc)
            {

            }

            return ShellType.ShellThin;
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public override IGH_Goo Duplicate()
        {
            return new GH_AreaPropType(this);
        }

        public override bool IsValid
        {
            get { return true; }
        }

        public override string TypeDescription
        {
            get { return "SAP ShellType"; }
        }

        public override string TypeName
        {
            get { return "ShellType"; }
        }

        public override bool Read(GH_IReader reader)
        {
            GH_IReader shellArchive = reader.FindChunk("ReferenceData");

            // Returns true whenever the chunk exists, including when Parse had to fall back to
            // ShellThin.
            if (shellArchive != null)
            {
                string read = shellArchive.GetString("ShellType");
                Value = Parse(read);

                return true;
            }

            return false;
        }

        public override bool Write(GH_IWriter writer)
        {
            GH_IWriter shellArchive = writer.CreateChunk("ReferenceData");
            // Stores the enum member's name, which Parse reads back.
            shellArchive.SetString("ShellType", ToString());

            return true;
        }
    }
}
