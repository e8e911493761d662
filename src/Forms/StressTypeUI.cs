/*
 * Each class below fills the shared listBox1 of SSIenumUI with the names of one unit enum and
 * converts between the selected row and an enum value. The constructor picks a starting row.
 * setArgs moves the selection to a given value, and getArgs reads the selection back. Both convert
 * by casting the row index directly. Enum.GetNames lists names in order of their values, so a row
 * index equals the enum value only when the values run 0, 1, 2 and so on.
 */
using System;
using System.Windows.Forms;
using static Units;

namespace DALSALIO.Forms {
    public class ForceUnitUI : SSIenumUI {
        /// <summary>
        /// Row 0 is the first name in value order. The parameter that opens this control can
        /// override it with setArgs.
        /// </summary>
        public ForceUnitUI() {
            listBox1.DataSource = Enum.GetNames(typeof(Force));
            listBox1.SelectedIndex = 0;
        }
        internal Force getArgs() {
            // Row 2 maps back to the value 2. The cast does not check that the index is a defined
            // member.
            return (Force)(listBox1.SelectedIndex);
        }
        internal void setArgs(Force type) {
            listBox1.SelectedIndex = (int)type;
        }
    }
    public class MomentUnitUI : SSIenumUI {
        public MomentUnitUI() {
            listBox1.DataSource = Enum.GetNames(typeof(Moment));
            // This starts on the third row, not the first. setArgs called afterwards replaces it.
            listBox1.SelectedIndex = 2;
        }
        internal Moment getArgs() {
            return (Moment)(listBox1.SelectedIndex);
        }
        internal void setArgs(Moment type) {
            listBox1.SelectedIndex = (int)type;
        }
    }
    public class ForcePerLengthUnitUI : SSIenumUI {
        public ForcePerLengthUnitUI() {
            listBox1.DataSource = Enum.GetNames(typeof(ForcePerLength));
            listBox1.SelectedIndex = 0;
        }
        internal ForcePerLength getArgs() {
            return (ForcePerLength)(listBox1.SelectedIndex);
        }
        internal void setArgs(ForcePerLength type) {
            listBox1.SelectedIndex = (int)type;
        }
    }

    public class MassUnitUI : SSIenumUI {
        public MassUnitUI(){
            listBox1.DataSource = Enum.GetNames(typeof(Mass));
            listBox1.SelectedIndex = 0;
        }
        internal Mass getArgs() {
            return (Mass)(listBox1.SelectedIndex);
        }
        internal void setArgs(Mass type) {
            listBox1.SelectedIndex = (int)type;
        }
    }
    public class StressTypeUI : SSIenumUI {
        public StressTypeUI() {
            listBox1.DataSource = Enum.GetNames(typeof(Stress));
            // This starts on the second row. ParamPressure overrides it straight away through
            // setArgs.
            listBox1.SelectedIndex =  1;
        }
        internal Stress getArgs() {
            return (Stress)(listBox1.SelectedIndex );
        }
        internal void setArgs(Stress type) {
            listBox1.SelectedIndex = (int)type;
        }
    }
}
