using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Elements;
using ProtocolsManager.Architecture;
using ProtocolsManager.Protocols;
using TechnologicalKernel.DtmCore;

// DTMs started on several threads at once unpack into one folder and crash Mono's forms: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DtmTests
{
    /// <summary>Starts a DTM as the frame does: created by its ProgId, then started.</summary>
    public static class Dtms
    {
        public static DtmWrapper Start(string progId)
        {
            DtmWrapper dtm = (DtmWrapper)ComActivator.CreateObject(progId);
            dtm.Start();
            return dtm;
        }

        public static IAttribute Attribute(this DtmWrapper dtm, string fullPath)
        {
            return ElementPath.GetAttribute(fullPath, dtm.Kernel);
        }

        /// <summary>Puts the drive of a file beside the tests on the DTM's line, as the frame's --device does.</summary>
        public static ModbusDevice PutDriveOnLine(this DtmWrapper dtm, string file)
        {
            ModbusDevice drive = ModbusDevice.Load(Path.Combine(Path.GetDirectoryName(typeof(Dtms).Assembly.Location), file));
            dtm.Kernel.ElementsProvider.GetElements<ProtocolsManagerBrick>().Single().Device = drive;
            return drive;
        }

        public static T Element<T>(this DtmWrapper dtm, string elementId) where T : class
        {
            return dtm.Kernel.ElementsProvider.GetElement<T>(elementId);
        }

        /// <summary>The value cell of the grid's row of that code.</summary>
        public static DataGridViewCell Cell(this DataGridView grid, string code)
        {
            return grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == code).Cells[1];
        }

        /// <summary>Edits the value of the grid's row of that code as a user does: types the text (none when null), presses the keys, ends the edit.</summary>
        public static void Edit(this DataGridView grid, string code, string text, params Keys[] keys)
        {
            grid.CurrentCell = grid.Cell(code);
            Xunit.Assert.True(grid.BeginEdit(true));
            if (text != null)
                grid.EditingControl.Text = text;
            foreach (Keys key in keys)
            {
                Message keyDown = Message.Create(System.IntPtr.Zero, 0x100, (System.IntPtr)key, System.IntPtr.Zero);
                grid.EditingControl.PreProcessMessage(ref keyDown);
            }
            grid.EndEdit();
        }
    }
}
