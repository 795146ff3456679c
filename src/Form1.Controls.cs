/*
 * Binds the form's check boxes and lists to bit fields of device registers through the XML control
 * map, in both directions. Init_Controls fills each list, where an item's index is the field
 * value, and attaches the shared handlers. It must run before UpdateControls. A change to an
 * editable control goes through AControlFiredSomething, which reads the control's Register, Bit
 * and Width from the map and merges the field into the grid's register byte. UpdateControls
 * unpacks a byte into every mapped control while UpdatingControls is set, so those changes are not
 * written back. Hovering links controls and grid bits by highlighting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;       // for calling external DLLs
using System.Diagnostics;                   // For Debug Assert

namespace EVTARIX.obvoDex.EVM
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Fills every list and attaches the shared handlers to each mapped control. Editable
        /// controls get AControlFiredSomething on CheckedChanged or SelectedIndexChanged. Status
        /// controls (fault flags, detections, zones, ADC results) get only MouseEnter and
        /// MouseLeave here, so they change through UpdateControls. Every control wired here needs a
        /// Control entry in the map under its Name, because each handler looks that entry up. This
        /// must run before any UpdateControls call, because setting SelectedIndex above -1 on a
        /// still empty list throws.
        /// </summary>
        private void Init_Controls()
        {
            // Takes tabPage5 out of the tab control, so it is not shown. Its controls stay fields
            // of the form but leave the form's control tree, so ControlOf, which searches
            // this.Controls, cannot find a control that sits only on that page.
            tabControl1.TabPages.Remove(tabPage5);
            // Repaints the form at once, so the removed tab is gone from the screen while the rest
            // of the setup runs.
            this.Refresh();

            // The DCDC1 block sets the pattern that DCDC2 and DCDC3 repeat. The four option check
            // boxes write through AControlFiredSomething, which stores 1 in their field when
            // checked and 0 when cleared. The handlers tell these controls apart only by Name, so
            // each name needs its own map entry.
            checkBox_DCDC1_Enable.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_DCDC1_Enable.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC1_Enable.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC1_EnExPin.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_DCDC1_EnExPin.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC1_EnExPin.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC1_EnPowerSaveMode.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_DCDC1_EnPowerSaveMode.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC1_EnPowerSaveMode.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC1_EnOutputAutoDis.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_DCDC1_EnOutputAutoDis.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC1_EnOutputAutoDis.MouseLeave += new EventHandler(Control_MouseLeave);
            // OverCurrent, OverTemperature and PowerGood get only hover handlers, so clicking them
            // here reaches no register. They follow values passed to UpdateControls, which checks
            // a box only when its field equals exactly 1.
            checkBox_DCDC1_OverCurrent.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC1_OverCurrent.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC1_OverTemperature.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC1_OverTemperature.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC1_PowerGood.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC1_PowerGood.MouseLeave += new EventHandler(Control_MouseLeave);

            // Same wiring as DCDC1. Which register and bits these write to comes only from the map
            // entries under these control names.
            checkBox_DCDC2_Enable.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_DCDC2_Enable.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC2_Enable.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC2_EnExPin.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_DCDC2_EnExPin.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC2_EnExPin.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC2_EnPowerSaveMode.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_DCDC2_EnPowerSaveMode.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC2_EnPowerSaveMode.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC2_EnOutputAutoDis.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_DCDC2_EnOutputAutoDis.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC2_EnOutputAutoDis.MouseLeave += new EventHandler(Control_MouseLeave);
            // DCDC2's three status flags, display-only like DCDC1's.
            checkBox_DCDC2_OverCurrent.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC2_OverCurrent.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC2_OverTemperature.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC2_OverTemperature.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC2_PowerGood.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC2_PowerGood.MouseLeave += new EventHandler(Control_MouseLeave);

            // DCDC3 follows the same pattern. Only the map entries for these names decide which
            // register and bits are changed.
            checkBox_DCDC3_Enable.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_DCDC3_Enable.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC3_Enable.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC3_EnExPin.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_DCDC3_EnExPin.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC3_EnExPin.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC3_EnPowerSaveMode.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_DCDC3_EnPowerSaveMode.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC3_EnPowerSaveMode.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC3_EnOutputAutoDis.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_DCDC3_EnOutputAutoDis.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC3_EnOutputAutoDis.MouseLeave += new EventHandler(Control_MouseLeave);
            // DCDC3 status flags, hover handlers only.
            checkBox_DCDC3_OverCurrent.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC3_OverCurrent.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC3_OverTemperature.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC3_OverTemperature.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_DCDC3_PowerGood.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_DCDC3_PowerGood.MouseLeave += new EventHandler(Control_MouseLeave);

            // Each FET block has two writable check boxes, one writable wait-time list and four
            // display-only flags, one more than the DCDC blocks because it adds TimeOut.
            checkBox_FET1_Enable.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET1_Enable.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET1_Enable.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET1_EnOutDis.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET1_EnOutDis.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET1_EnOutDis.MouseLeave += new EventHandler(Control_MouseLeave);
            // List order is the field encoding. AControlFiredSomething writes SelectedIndex as the
            // field, so choosing "1600" writes 2, and a field of 3 passed to UpdateControls
            // selects "3200". The strings are display text and are never parsed back.
            comboBox_FET1_WaitTime.Items.Add("200");
            comboBox_FET1_WaitTime.Items.Add("800");
            comboBox_FET1_WaitTime.Items.Add("1600");
            comboBox_FET1_WaitTime.Items.Add("3200");
            // Index 0 is chosen before SelectedIndexChanged is attached on the next line, so this
            // start-up choice writes nothing to the register. Attaching the handler first would
            // push field 0 into the grid during setup.
            comboBox_FET1_WaitTime.SelectedIndex = 0;
            comboBox_FET1_WaitTime.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_FET1_WaitTime.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_FET1_WaitTime.MouseLeave += new EventHandler(Control_MouseLeave);
            // The FET1 status flags, including TimeOut, take only hover handlers and change only
            // through UpdateControls.
            checkBox_FET1_OverCurrent.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET1_OverCurrent.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET1_OverTemperature.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET1_OverTemperature.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET1_TimeOut.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET1_TimeOut.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET1_PowerGood.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET1_PowerGood.MouseLeave += new EventHandler(Control_MouseLeave);

            // FET2 repeats FET1's wiring. Its list gets the same four strings in the same order,
            // so index and field match those of FET1.
            checkBox_FET2_Enable.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET2_Enable.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET2_Enable.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET2_EnOutDis.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET2_EnOutDis.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET2_EnOutDis.MouseLeave += new EventHandler(Control_MouseLeave);
            comboBox_FET2_WaitTime.Items.Add("200");
            comboBox_FET2_WaitTime.Items.Add("800");
            comboBox_FET2_WaitTime.Items.Add("1600");
            comboBox_FET2_WaitTime.Items.Add("3200");
            // As for FET1, the first index is set before the change handler exists, so setup does
            // not touch FET2's register.
            comboBox_FET2_WaitTime.SelectedIndex = 0;
            comboBox_FET2_WaitTime.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_FET2_WaitTime.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_FET2_WaitTime.MouseLeave += new EventHandler(Control_MouseLeave);
            // FET2 status flags, display-only.
            checkBox_FET2_OverCurrent.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET2_OverCurrent.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET2_OverTemperature.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET2_OverTemperature.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET2_TimeOut.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET2_TimeOut.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET2_PowerGood.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET2_PowerGood.MouseLeave += new EventHandler(Control_MouseLeave);

            // FET3 repeats the FET1 pattern under its own control names and map entries.
            checkBox_FET3_Enable.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET3_Enable.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET3_Enable.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET3_EnOutDis.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET3_EnOutDis.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET3_EnOutDis.MouseLeave += new EventHandler(Control_MouseLeave);
            comboBox_FET3_WaitTime.Items.Add("200");
            comboBox_FET3_WaitTime.Items.Add("800");
            comboBox_FET3_WaitTime.Items.Add("1600");
            comboBox_FET3_WaitTime.Items.Add("3200");
            // Selected before the handler is attached, so no write happens at start-up.
            comboBox_FET3_WaitTime.SelectedIndex = 0;
            comboBox_FET3_WaitTime.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_FET3_WaitTime.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_FET3_WaitTime.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET3_OverCurrent.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET3_OverCurrent.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET3_OverTemperature.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET3_OverTemperature.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET3_TimeOut.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET3_TimeOut.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET3_PowerGood.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET3_PowerGood.MouseLeave += new EventHandler(Control_MouseLeave);

            // FET4 repeats the FET1 pattern. Its list is filled before any UpdateControls call can
            // set its index.
            checkBox_FET4_Enable.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET4_Enable.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET4_Enable.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET4_EnOutDis.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET4_EnOutDis.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET4_EnOutDis.MouseLeave += new EventHandler(Control_MouseLeave);
            comboBox_FET4_WaitTime.Items.Add("200");
            comboBox_FET4_WaitTime.Items.Add("800");
            comboBox_FET4_WaitTime.Items.Add("1600");
            comboBox_FET4_WaitTime.Items.Add("3200");
            // Set before the change handler, for the same reason as in FET1.
            comboBox_FET4_WaitTime.SelectedIndex = 0;
            comboBox_FET4_WaitTime.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_FET4_WaitTime.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_FET4_WaitTime.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET4_OverCurrent.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET4_OverCurrent.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET4_OverTemperature.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET4_OverTemperature.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET4_TimeOut.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET4_TimeOut.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET4_PowerGood.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET4_PowerGood.MouseLeave += new EventHandler(Control_MouseLeave);

            // FET5 repeats the FET1 pattern with its own names and map entries.
            checkBox_FET5_Enable.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET5_Enable.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET5_Enable.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET5_EnOutDis.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET5_EnOutDis.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET5_EnOutDis.MouseLeave += new EventHandler(Control_MouseLeave);
            comboBox_FET5_WaitTime.Items.Add("200");
            comboBox_FET5_WaitTime.Items.Add("800");
            comboBox_FET5_WaitTime.Items.Add("1600");
            comboBox_FET5_WaitTime.Items.Add("3200");
            // Initial selection, made while no handler is attached.
            comboBox_FET5_WaitTime.SelectedIndex = 0;
            comboBox_FET5_WaitTime.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_FET5_WaitTime.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_FET5_WaitTime.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET5_OverCurrent.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET5_OverCurrent.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET5_OverTemperature.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET5_OverTemperature.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET5_TimeOut.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET5_TimeOut.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET5_PowerGood.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET5_PowerGood.MouseLeave += new EventHandler(Control_MouseLeave);

            // FET6 repeats the FET1 pattern.
            checkBox_FET6_Enable.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET6_Enable.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET6_Enable.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET6_EnOutDis.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET6_EnOutDis.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET6_EnOutDis.MouseLeave += new EventHandler(Control_MouseLeave);
            comboBox_FET6_WaitTime.Items.Add("200");
            comboBox_FET6_WaitTime.Items.Add("800");
            comboBox_FET6_WaitTime.Items.Add("1600");
            comboBox_FET6_WaitTime.Items.Add("3200");
            // Initial selection, made without a write.
            comboBox_FET6_WaitTime.SelectedIndex = 0;
            comboBox_FET6_WaitTime.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_FET6_WaitTime.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_FET6_WaitTime.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET6_OverCurrent.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET6_OverCurrent.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET6_OverTemperature.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET6_OverTemperature.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET6_TimeOut.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET6_TimeOut.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET6_PowerGood.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET6_PowerGood.MouseLeave += new EventHandler(Control_MouseLeave);

            // FET7, the last FET block, has the same two writable check boxes, wait-time list and
            // four status flags.
            checkBox_FET7_Enable.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET7_Enable.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET7_Enable.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET7_EnOutDis.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_FET7_EnOutDis.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET7_EnOutDis.MouseLeave += new EventHandler(Control_MouseLeave);
            comboBox_FET7_WaitTime.Items.Add("200");
            comboBox_FET7_WaitTime.Items.Add("800");
            comboBox_FET7_WaitTime.Items.Add("1600");
            comboBox_FET7_WaitTime.Items.Add("3200");
            // Initial selection, made before the change handler exists.
            comboBox_FET7_WaitTime.SelectedIndex = 0;
            comboBox_FET7_WaitTime.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_FET7_WaitTime.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_FET7_WaitTime.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET7_OverCurrent.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET7_OverCurrent.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET7_OverTemperature.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET7_OverTemperature.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET7_TimeOut.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET7_TimeOut.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_FET7_PowerGood.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_FET7_PowerGood.MouseLeave += new EventHandler(Control_MouseLeave);

            // Eight threshold entries give indices 0 to 7, and the index is the field written, so
            // "45 C" writes 5. The list covers every value a three-bit field can hold, which
            // matters because UpdateControls selects the index straight from the field.
            comboBox_T1_TempThresh.Items.Add("-10 C");
            comboBox_T1_TempThresh.Items.Add("0 C");
            comboBox_T1_TempThresh.Items.Add("10 C");
            comboBox_T1_TempThresh.Items.Add("15 C");
            comboBox_T1_TempThresh.Items.Add("40 C");
            comboBox_T1_TempThresh.Items.Add("45 C");
            comboBox_T1_TempThresh.Items.Add("50 C");
            comboBox_T1_TempThresh.Items.Add("60 C");
            // Index 0 is chosen before SelectedIndexChanged is attached, so setup does not write
            // to the register.
            comboBox_T1_TempThresh.SelectedIndex = 0;
            comboBox_T1_TempThresh.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T1_TempThresh.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T1_TempThresh.MouseLeave += new EventHandler(Control_MouseLeave);
            // Four termination voltages in ascending order: "2.0 V" is field 0 and "2.1 V" is
            // field 3, so "2.075 V" writes 2.
            comboBox_T1_ChargeTermVolt.Items.Add("2.0 V");
            comboBox_T1_ChargeTermVolt.Items.Add("2.05 V");
            comboBox_T1_ChargeTermVolt.Items.Add("2.075 V");
            comboBox_T1_ChargeTermVolt.Items.Add("2.1 V");
            comboBox_T1_ChargeTermVolt.SelectedIndex = 0;
            comboBox_T1_ChargeTermVolt.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T1_ChargeTermVolt.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T1_ChargeTermVolt.MouseLeave += new EventHandler(Control_MouseLeave);
            // Eight current steps in ascending order, index equals field: "62.5 %" writes 4 and
            // "100 %" writes 7.
            comboBox_T1_MaxFastChrgCurr.Items.Add("0 %");
            comboBox_T1_MaxFastChrgCurr.Items.Add("25 %");
            comboBox_T1_MaxFastChrgCurr.Items.Add("37.5 %");
            comboBox_T1_MaxFastChrgCurr.Items.Add("50 %");
            comboBox_T1_MaxFastChrgCurr.Items.Add("62.5 %");
            comboBox_T1_MaxFastChrgCurr.Items.Add("75 %");
            comboBox_T1_MaxFastChrgCurr.Items.Add("87.5 %");
            comboBox_T1_MaxFastChrgCurr.Items.Add("100 %");
            comboBox_T1_MaxFastChrgCurr.SelectedIndex = 0;
            comboBox_T1_MaxFastChrgCurr.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T1_MaxFastChrgCurr.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T1_MaxFastChrgCurr.MouseLeave += new EventHandler(Control_MouseLeave);

            // T2 repeats T1's three lists with the same strings in the same order, so equal
            // indices mean equal fields across the T groups.
            comboBox_T2_TempThresh.Items.Add("-10 C");
            comboBox_T2_TempThresh.Items.Add("0 C");
            comboBox_T2_TempThresh.Items.Add("10 C");
            comboBox_T2_TempThresh.Items.Add("15 C");
            comboBox_T2_TempThresh.Items.Add("40 C");
            comboBox_T2_TempThresh.Items.Add("45 C");
            comboBox_T2_TempThresh.Items.Add("50 C");
            comboBox_T2_TempThresh.Items.Add("60 C");
            comboBox_T2_TempThresh.SelectedIndex = 0;
            comboBox_T2_TempThresh.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T2_TempThresh.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T2_TempThresh.MouseLeave += new EventHandler(Control_MouseLeave);
            // Same ascending voltage order as T1.
            comboBox_T2_ChargeTermVolt.Items.Add("2.0 V");
            comboBox_T2_ChargeTermVolt.Items.Add("2.05 V");
            comboBox_T2_ChargeTermVolt.Items.Add("2.075 V");
            comboBox_T2_ChargeTermVolt.Items.Add("2.1 V");
            comboBox_T2_ChargeTermVolt.SelectedIndex = 0;
            comboBox_T2_ChargeTermVolt.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T2_ChargeTermVolt.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T2_ChargeTermVolt.MouseLeave += new EventHandler(Control_MouseLeave);
            // Same eight current steps as T1.
            comboBox_T2_MaxFastChrgCurr.Items.Add("0 %");
            comboBox_T2_MaxFastChrgCurr.Items.Add("25 %");
            comboBox_T2_MaxFastChrgCurr.Items.Add("37.5 %");
            comboBox_T2_MaxFastChrgCurr.Items.Add("50 %");
            comboBox_T2_MaxFastChrgCurr.Items.Add("62.5 %");
            comboBox_T2_MaxFastChrgCurr.Items.Add("75 %");
            comboBox_T2_MaxFastChrgCurr.Items.Add("87.5 %");
            comboBox_T2_MaxFastChrgCurr.Items.Add("100 %");
            comboBox_T2_MaxFastChrgCurr.SelectedIndex = 0;
            comboBox_T2_MaxFastChrgCurr.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T2_MaxFastChrgCurr.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T2_MaxFastChrgCurr.MouseLeave += new EventHandler(Control_MouseLeave);

            // T3 repeats T1's three lists.
            comboBox_T3_TempThresh.Items.Add("-10 C");
            comboBox_T3_TempThresh.Items.Add("0 C");
            comboBox_T3_TempThresh.Items.Add("10 C");
            comboBox_T3_TempThresh.Items.Add("15 C");
            comboBox_T3_TempThresh.Items.Add("40 C");
            comboBox_T3_TempThresh.Items.Add("45 C");
            comboBox_T3_TempThresh.Items.Add("50 C");
            comboBox_T3_TempThresh.Items.Add("60 C");
            comboBox_T3_TempThresh.SelectedIndex = 0;
            comboBox_T3_TempThresh.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T3_TempThresh.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T3_TempThresh.MouseLeave += new EventHandler(Control_MouseLeave);
            // Ascending voltages, as in T1.
            comboBox_T3_ChargeTermVolt.Items.Add("2.0 V");
            comboBox_T3_ChargeTermVolt.Items.Add("2.05 V");
            comboBox_T3_ChargeTermVolt.Items.Add("2.075 V");
            comboBox_T3_ChargeTermVolt.Items.Add("2.1 V");
            comboBox_T3_ChargeTermVolt.SelectedIndex = 0;
            comboBox_T3_ChargeTermVolt.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T3_ChargeTermVolt.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T3_ChargeTermVolt.MouseLeave += new EventHandler(Control_MouseLeave);
            comboBox_T3_MaxFastChrgCurr.Items.Add("0 %");
            comboBox_T3_MaxFastChrgCurr.Items.Add("25 %");
            comboBox_T3_MaxFastChrgCurr.Items.Add("37.5 %");
            comboBox_T3_MaxFastChrgCurr.Items.Add("50 %");
            comboBox_T3_MaxFastChrgCurr.Items.Add("62.5 %");
            comboBox_T3_MaxFastChrgCurr.Items.Add("75 %");
            comboBox_T3_MaxFastChrgCurr.Items.Add("87.5 %");
            comboBox_T3_MaxFastChrgCurr.Items.Add("100 %");
            comboBox_T3_MaxFastChrgCurr.SelectedIndex = 0;
            comboBox_T3_MaxFastChrgCurr.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T3_MaxFastChrgCurr.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T3_MaxFastChrgCurr.MouseLeave += new EventHandler(Control_MouseLeave);

            // T4 repeats T1's three lists.
            comboBox_T4_TempThresh.Items.Add("-10 C");
            comboBox_T4_TempThresh.Items.Add("0 C");
            comboBox_T4_TempThresh.Items.Add("10 C");
            comboBox_T4_TempThresh.Items.Add("15 C");
            comboBox_T4_TempThresh.Items.Add("40 C");
            comboBox_T4_TempThresh.Items.Add("45 C");
            comboBox_T4_TempThresh.Items.Add("50 C");
            comboBox_T4_TempThresh.Items.Add("60 C");
            comboBox_T4_TempThresh.SelectedIndex = 0;
            comboBox_T4_TempThresh.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T4_TempThresh.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T4_TempThresh.MouseLeave += new EventHandler(Control_MouseLeave);
            // Ascending voltages, as in T1.
            comboBox_T4_ChargeTermVolt.Items.Add("2.0 V");
            comboBox_T4_ChargeTermVolt.Items.Add("2.05 V");
            comboBox_T4_ChargeTermVolt.Items.Add("2.075 V");
            comboBox_T4_ChargeTermVolt.Items.Add("2.1 V");
            comboBox_T4_ChargeTermVolt.SelectedIndex = 0;
            comboBox_T4_ChargeTermVolt.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T4_ChargeTermVolt.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T4_ChargeTermVolt.MouseLeave += new EventHandler(Control_MouseLeave);
            comboBox_T4_MaxFastChrgCurr.Items.Add("0 %");
            comboBox_T4_MaxFastChrgCurr.Items.Add("25 %");
            comboBox_T4_MaxFastChrgCurr.Items.Add("37.5 %");
            comboBox_T4_MaxFastChrgCurr.Items.Add("50 %");
            comboBox_T4_MaxFastChrgCurr.Items.Add("62.5 %");
            comboBox_T4_MaxFastChrgCurr.Items.Add("75 %");
            comboBox_T4_MaxFastChrgCurr.Items.Add("87.5 %");
            comboBox_T4_MaxFastChrgCurr.Items.Add("100 %");
            comboBox_T4_MaxFastChrgCurr.SelectedIndex = 0;
            comboBox_T4_MaxFastChrgCurr.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T4_MaxFastChrgCurr.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T4_MaxFastChrgCurr.MouseLeave += new EventHandler(Control_MouseLeave);

            // T5 gets no temperature threshold list here, only the termination voltage and
            // fast-charge current lists, both in T1's order.
            comboBox_T5_ChargeTermVolt.Items.Add("2.0 V");
            comboBox_T5_ChargeTermVolt.Items.Add("2.05 V");
            comboBox_T5_ChargeTermVolt.Items.Add("2.075 V");
            comboBox_T5_ChargeTermVolt.Items.Add("2.1 V");
            comboBox_T5_ChargeTermVolt.SelectedIndex = 0;
            comboBox_T5_ChargeTermVolt.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T5_ChargeTermVolt.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T5_ChargeTermVolt.MouseLeave += new EventHandler(Control_MouseLeave);
            // Eight current steps, index equals field.
            comboBox_T5_MaxFastChrgCurr.Items.Add("0 %");
            comboBox_T5_MaxFastChrgCurr.Items.Add("25 %");
            comboBox_T5_MaxFastChrgCurr.Items.Add("37.5 %");
            comboBox_T5_MaxFastChrgCurr.Items.Add("50 %");
            comboBox_T5_MaxFastChrgCurr.Items.Add("62.5 %");
            comboBox_T5_MaxFastChrgCurr.Items.Add("75 %");
            comboBox_T5_MaxFastChrgCurr.Items.Add("87.5 %");
            comboBox_T5_MaxFastChrgCurr.Items.Add("100 %");
            comboBox_T5_MaxFastChrgCurr.SelectedIndex = 0;
            comboBox_T5_MaxFastChrgCurr.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_T5_MaxFastChrgCurr.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_T5_MaxFastChrgCurr.MouseLeave += new EventHandler(Control_MouseLeave);

            // TS1's zone list is display-only: it has no SelectedIndexChanged handler. The three
            // "Reserved" items make indices 5 to 7 exist, so UpdateControls can select any field
            // from 0 to 7 without going past the last item.
            comboBox_TS1_Zone.Items.Add("Zone 01");
            comboBox_TS1_Zone.Items.Add("Zone 12");
            comboBox_TS1_Zone.Items.Add("Zone 23");
            comboBox_TS1_Zone.Items.Add("Zone 34");
            comboBox_TS1_Zone.Items.Add("Zone 40");
            comboBox_TS1_Zone.Items.Add("Reserved");
            comboBox_TS1_Zone.Items.Add("Reserved");
            comboBox_TS1_Zone.Items.Add("Reserved");
            // No change handler is ever attached to this list, so this selection and later ones
            // never write to the grid.
            comboBox_TS1_Zone.SelectedIndex = 0;
            comboBox_TS1_Zone.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_TS1_Zone.MouseLeave += new EventHandler(Control_MouseLeave);
            // TS2 mirrors TS1: eight items and display only.
            comboBox_TS2_Zone.Items.Add("Zone 01");
            comboBox_TS2_Zone.Items.Add("Zone 12");
            comboBox_TS2_Zone.Items.Add("Zone 23");
            comboBox_TS2_Zone.Items.Add("Zone 34");
            comboBox_TS2_Zone.Items.Add("Zone 40");
            comboBox_TS2_Zone.Items.Add("Reserved");
            comboBox_TS2_Zone.Items.Add("Reserved");
            comboBox_TS2_Zone.Items.Add("Reserved");
            comboBox_TS2_Zone.SelectedIndex = 0;
            comboBox_TS2_Zone.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_TS2_Zone.MouseLeave += new EventHandler(Control_MouseLeave);

            // Display-only. A field of 0 shows "CLEARED" and a field of 1 shows "ASSERTED"; no
            // other index exists.
            comboBox_IntState.Items.Add("CLEARED");
            comboBox_IntState.Items.Add("ASSERTED");
            comboBox_IntState.SelectedIndex = 0;
            comboBox_IntState.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_IntState.MouseLeave += new EventHandler(Control_MouseLeave);

            // The _En check boxes of the IRQ block write their bit when toggled. The matching _Det
            // boxes below get only hover handlers and follow UpdateControls.
            checkBox_IRQ_ChargingComplete_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_ChargingComplete_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_ChargingComplete_En.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_ChargingStatus_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_ChargingStatus_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_ChargingStatus_En.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_VBATStatus_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_VBATStatus_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_VBATStatus_En.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_VSYSStatus_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_VSYSStatus_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_VSYSStatus_En.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_VACStatus_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_VACStatus_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_VACStatus_En.MouseLeave += new EventHandler(Control_MouseLeave);
            // The detection flags for the five charger events are display-only.
            checkBox_IRQ_ChargingComplete_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_ChargingComplete_Det.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_ChargingStatus_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_ChargingStatus_Det.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_VBATStatus_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_VBATStatus_Det.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_VSYSStatus_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_VSYSStatus_Det.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_VACStatus_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_VACStatus_Det.MouseLeave += new EventHandler(Control_MouseLeave);

            // The DCDC interrupt enables write. Their _Det counterparts are display-only.
            checkBox_IRQ_DCDC1_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_DCDC1_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_DCDC1_En.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_DCDC2_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_DCDC2_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_DCDC2_En.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_DCDC3_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_DCDC3_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_DCDC3_En.MouseLeave += new EventHandler(Control_MouseLeave);
            // DCDC detection flags, hover handlers only.
            checkBox_IRQ_DCDC1_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_DCDC1_Det.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_DCDC2_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_DCDC2_Det.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_DCDC3_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_DCDC3_Det.MouseLeave += new EventHandler(Control_MouseLeave);

            // The seven FET interrupt enables write on change.
            checkBox_IRQ_FET1_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_FET1_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET1_En.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_FET2_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_FET2_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET2_En.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_FET3_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_FET3_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET3_En.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_FET4_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_FET4_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET4_En.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_FET5_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_FET5_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET5_En.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_FET6_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_FET6_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET6_En.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_FET7_En.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_IRQ_FET7_En.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET7_En.MouseLeave += new EventHandler(Control_MouseLeave);
            // The seven FET detection flags are display-only.
            checkBox_IRQ_FET1_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET1_Det.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_FET2_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET2_Det.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_FET3_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET3_Det.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_FET4_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET4_Det.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_FET5_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET5_Det.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_FET6_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET6_Det.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_IRQ_FET7_Det.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_IRQ_FET7_Det.MouseLeave += new EventHandler(Control_MouseLeave);

            // The four charger check boxes write their bits when toggled.
            checkBox_Charger_EnableCharger.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_Charger_EnableCharger.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_Charger_EnableCharger.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_Charger_EnableExtCharEnPin.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_Charger_EnableExtCharEnPin.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_Charger_EnableExtCharEnPin.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_Charger_EnableAutoRe.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_Charger_EnableAutoRe.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_Charger_EnableAutoRe.MouseLeave += new EventHandler(Control_MouseLeave);
            checkBox_Charger_DisableCharTerm.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_Charger_DisableCharTerm.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_Charger_DisableCharTerm.MouseLeave += new EventHandler(Control_MouseLeave);
            // Two entries only: index 0 "100%" writes 0 and index 1 " 90%" writes 1. A field above
            // 1 from UpdateControls would have no item to select.
            comboBox_Charger_MaxBattDisCurr.Items.Add("100%");
            comboBox_Charger_MaxBattDisCurr.Items.Add(" 90%");
            comboBox_Charger_MaxBattDisCurr.SelectedIndex = 0;
            comboBox_Charger_MaxBattDisCurr.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_Charger_MaxBattDisCurr.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_Charger_MaxBattDisCurr.MouseLeave += new EventHandler(Control_MouseLeave);
            // Same two-entry encoding as the discharge current list.
            comboBox_Charger_MaxAdapCurr.Items.Add("100%");
            comboBox_Charger_MaxAdapCurr.Items.Add(" 90%");
            comboBox_Charger_MaxAdapCurr.SelectedIndex = 0;
            comboBox_Charger_MaxAdapCurr.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_Charger_MaxAdapCurr.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_Charger_MaxAdapCurr.MouseLeave += new EventHandler(Control_MouseLeave);
            // Eight timer entries give fields 0 to 7. The step from "8 hrs" at index 6 jumps to
            // "10 hrs" at index 7, and the index is what gets written.
            comboBox_Charger_FastCharSafTimer.Items.Add("2 hrs");
            comboBox_Charger_FastCharSafTimer.Items.Add("3 hrs");
            comboBox_Charger_FastCharSafTimer.Items.Add("4 hrs");
            comboBox_Charger_FastCharSafTimer.Items.Add("5 hrs");
            comboBox_Charger_FastCharSafTimer.Items.Add("6 hrs");
            comboBox_Charger_FastCharSafTimer.Items.Add("7 hrs");
            comboBox_Charger_FastCharSafTimer.Items.Add("8 hrs");
            comboBox_Charger_FastCharSafTimer.Items.Add("10 hrs");
            comboBox_Charger_FastCharSafTimer.SelectedIndex = 0;
            comboBox_Charger_FastCharSafTimer.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_Charger_FastCharSafTimer.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_Charger_FastCharSafTimer.MouseLeave += new EventHandler(Control_MouseLeave);
            // This list runs in descending order: "2.1V" is index 0 and "2.0V" is index 3. The
            // same field value therefore shows different text here than in
            // comboBox_T1_ChargeTermVolt, where field 0 is "2.0 V".
            comboBox_Charger_ChargerTmerVolt.Items.Add("2.1V");
            comboBox_Charger_ChargerTmerVolt.Items.Add("2.075V");
            comboBox_Charger_ChargerTmerVolt.Items.Add("2.05V");
            comboBox_Charger_ChargerTmerVolt.Items.Add("2.0V");
            comboBox_Charger_ChargerTmerVolt.SelectedIndex = 0;
            comboBox_Charger_ChargerTmerVolt.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_Charger_ChargerTmerVolt.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_Charger_ChargerTmerVolt.MouseLeave += new EventHandler(Control_MouseLeave);
            // Same eight current steps as the T lists: index 0 "0 %" up to index 7 "100 %".
            comboBox_Charger_Max_FastCharCurr.Items.Add("0 %");
            comboBox_Charger_Max_FastCharCurr.Items.Add("25 %");
            comboBox_Charger_Max_FastCharCurr.Items.Add("37.5 %");
            comboBox_Charger_Max_FastCharCurr.Items.Add("50 %");
            comboBox_Charger_Max_FastCharCurr.Items.Add("62.5 %");
            comboBox_Charger_Max_FastCharCurr.Items.Add("75 %");
            comboBox_Charger_Max_FastCharCurr.Items.Add("87.5 %");
            comboBox_Charger_Max_FastCharCurr.Items.Add("100 %");
            comboBox_Charger_Max_FastCharCurr.SelectedIndex = 0;
            comboBox_Charger_Max_FastCharCurr.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_Charger_Max_FastCharCurr.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_Charger_Max_FastCharCurr.MouseLeave += new EventHandler(Control_MouseLeave);

            // Sixteen entries give fields 0 to 15. Choosing "IFET7" writes 13, and the two "-"
            // items fill indices 14 and 15, so every value of a four-bit field has an item.
            comboBox_ADC_MUX.Items.Add("VAC");
            comboBox_ADC_MUX.Items.Add("VBAT");
            comboBox_ADC_MUX.Items.Add("IAC");
            comboBox_ADC_MUX.Items.Add("IBAT");
            comboBox_ADC_MUX.Items.Add("IDCDC1");
            comboBox_ADC_MUX.Items.Add("IDCDC2");
            comboBox_ADC_MUX.Items.Add("IDCDC3");
            comboBox_ADC_MUX.Items.Add("IFET1");
            comboBox_ADC_MUX.Items.Add("IFET2");
            comboBox_ADC_MUX.Items.Add("IFET3");
            comboBox_ADC_MUX.Items.Add("IFET4");
            comboBox_ADC_MUX.Items.Add("IFET5");
            comboBox_ADC_MUX.Items.Add("IFET6");
            comboBox_ADC_MUX.Items.Add("IFET7");
            comboBox_ADC_MUX.Items.Add("-");
            comboBox_ADC_MUX.Items.Add("-");
            // The initial selection comes before the change handler, so setup does not write field
            // 0.
            comboBox_ADC_MUX.SelectedIndex = 0;
            comboBox_ADC_MUX.SelectedIndexChanged += new EventHandler(AControlFiredSomething);
            comboBox_ADC_MUX.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_ADC_MUX.MouseLeave += new EventHandler(Control_MouseLeave);

            // Adds 256 items whose index equals the byte they show: "X2" gives two uppercase hex
            // digits, so a field of 0xA7 selects item 167, shown as "A7".
            for (int i = 0; i <= 0xFF; i++)
            {
                comboBox_ADC_ConvResultLow.Items.Add(i.ToString("X2"));
            }
            // Display-only list, with no change handler.
            comboBox_ADC_ConvResultLow.SelectedIndex = 0;
            comboBox_ADC_ConvResultLow.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_ADC_ConvResultLow.MouseLeave += new EventHandler(Control_MouseLeave);
            // Four items for fields 0 to 3, each shown as one hex digit after a run of spaces, so
            // index 2 reads as "2".
            for (int i = 0; i <= 0x03; i++)
            {
                comboBox_ADC_ConvResultHigh.Items.Add("            " + i.ToString("X1"));
            }
            comboBox_ADC_ConvResultHigh.SelectedIndex = 0;
            comboBox_ADC_ConvResultHigh.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_ADC_ConvResultHigh.MouseLeave += new EventHandler(Control_MouseLeave);
            // Display-only: field 0 shows "Not Finished" and field 1 shows "Done".
            comboBox_ADC_ConvStatus.Items.Add("Not Finished");
            comboBox_ADC_ConvStatus.Items.Add("Done");
            comboBox_ADC_ConvStatus.SelectedIndex = 0;
            comboBox_ADC_ConvStatus.MouseEnter += new EventHandler(Control_MouseEnter);
            comboBox_ADC_ConvStatus.MouseLeave += new EventHandler(Control_MouseLeave);
            // The only writable ADC check box. Toggling it writes 1 or 0 into its field.
            checkBox_ADC_EnRefVol.CheckedChanged += new EventHandler(AControlFiredSomething);
            checkBox_ADC_EnRefVol.MouseEnter += new EventHandler(Control_MouseEnter);
            checkBox_ADC_EnRefVol.MouseLeave += new EventHandler(Control_MouseLeave);

        }

        // Set while UpdateControls moves the controls, so that AControlFiredSomething leaves the
        // grid alone: a read from the chip is never written back.
        private bool UpdatingControls = false;

        // The control map's entries of one register, or of one control
        private XmlNodeList ControlMapEntries(byte register)
        {
            // Builds an XPath match on the Register attribute as "0x" plus two uppercase hex
            // digits, so register 10 looks for "0x0A". A map entry written "0x0a" or "0xA" does
            // not match, and the register then has no mapped controls.
            return ControlsMapXML.SelectNodes("/ControlMap/Control[@Register='0x" + register.ToString("X2") + "']");
        }

        /// <summary>
        /// Finds the single map entry whose Name equals the control's Name. It returns null when
        /// none exists, and every caller reads attributes from the result, so each wired control
        /// needs an entry.
        /// </summary>
        private XmlElement ControlMapEntry(object control)
        {
            return (XmlElement)ControlsMapXML.SelectSingleNode("/ControlMap/Control[@Name='" + ((Control)control).Name + "']");
        }

        /// <summary>
        /// Resolves a map entry to the live control by name, searching nested containers such as
        /// tab pages and group boxes, and takes the first match. The name must exist in the form's
        /// control tree, because an empty result throws on the index.
        /// </summary>
        private Control ControlOf(XmlElement entry)
        {
            return this.Controls.Find(entry.GetAttribute("Name"), true)[0];
        }

        /// <summary>
        /// Puts the control's state (a check box's 1/0, a list's SelectedIndex) into its bits of
        /// the grid's register. The grid's Notify then writes it when auto-write is on.
        /// </summary>
        private void AControlFiredSomething(object sender, EventArgs e)
        {
            // Skips the write while UpdateControls is setting controls, because each Checked or
            // SelectedIndex change there raises this handler too.
            if (UpdatingControls)
                return;

            XmlElement entry = ControlMapEntry(sender);
            // Convert.ToByte with base 16 accepts the map's "0x" prefix, so "0x0A" gives 10.
            byte register = Convert.ToByte(entry.GetAttribute("Register"), 16);
            // Bit is the field's lowest bit position, read as decimal.
            int firstBit = int.Parse(entry.GetAttribute("Bit"));
            // Builds a mask of Width ones shifted up to Bit. With Bit 2 and Width 3: (1<<3)-1 is
            // 7, and 7<<2 is 0x1C.
            int mask = ((1 << int.Parse(entry.GetAttribute("Width"))) - 1) << firstBit;

            // A check box gives 0 or 1; any other sender is taken to be a ComboBox, and its index
            // is the field.
            int field;
            if (sender is CheckBox)
                field = ((CheckBox)sender).Checked ? 1 : 0;
            else
                field = ((ComboBox)sender).SelectedIndex;

            // Clears the field's bits in the current register value and ORs in the shifted field.
            // With the value 0xFF, mask 0x1C and index 5: 0xFF & ~0x1C is 0xE3, 5<<2 is 0x14, and
            // the result is 0xF7. The & mask clips any field wider than Width; a SelectedIndex of
            // -1 sets every bit of the field.
            int value = (registers.GetRegValue(register, false) & ~mask) | ((field << firstBit) & mask);
            // The merged byte replaces the whole register, so bits outside the mask keep the
            // values GetRegValue returned.
            registers.SetRegValue(register, (byte)value, Editor.Code);
        }

        /// <summary>
        /// Sets every control mapped to the register from its value.
        /// </summary>
        private void UpdateControls(byte register, byte value)
        {
            // Raised before any control changes, so the events fired below are ignored by
            // AControlFiredSomething.
            UpdatingControls = true;

            // Every control mapped to this register gets its field from the same byte, so several
            // controls can share one register.
            foreach (XmlElement entry in ControlMapEntries(register))
            {
                // Shifts the field down to bit 0 and masks it to Width bits. With the value 0xF7,
                // Bit 2 and Width 3: 0xF7>>2 is 0x3D, and 0x3D & 7 is 5. This reverses the packing
                // done in AControlFiredSomething.
                int field = (value >> int.Parse(entry.GetAttribute("Bit"))) & ((1 << int.Parse(entry.GetAttribute("Width"))) - 1);

                Control control = ControlOf(entry);
                // A check box is checked only for a field of exactly 1. For a list, the field
                // becomes the index, and a field at or past the item count throws.
                if (control is CheckBox)
                    ((CheckBox)control).Checked = (field == 1);
                else
                    ((ComboBox)control).SelectedIndex = field;
            }

            // Cleared only after the loop, so later user changes write again.
            UpdatingControls = false;
        }

        /// <summary>
        /// Highlights (on) or restores the control whose bits hold this bit of the register.
        /// </summary>
        private void HighLightControl(byte register, byte bit, bool on)
        {
            // Checks each control mapped to the register, so every control whose bit range holds
            // this bit is changed.
            foreach (XmlElement entry in ControlMapEntries(register))
            {
                int firstBit = int.Parse(entry.GetAttribute("Bit"));
                // Tests whether the bit falls in [Bit, Bit+Width). An entry with Bit 2 and Width 3
                // covers bits 2, 3 and 4, so bit 3 matches and bit 5 does not.
                if (bit >= firstBit && bit < firstBit + int.Parse(entry.GetAttribute("Width")))
                {
                    Control control = ControlOf(entry);
                    // Restoring a list uses the saved list color. Other controls get Color.Empty,
                    // which makes WinForms fall back to the default background taken from the
                    // parent.
                    if (on)
                        control.BackColor = ColorControlHighLight;
                    else if (control is ComboBox)
                        control.BackColor = ComboBoxSavedBackColor;
                    else
                        control.BackColor = Color.Empty;
                }
            }
        }

        // The mouse over a mapped control highlights its bits in the grid
        private void Control_MouseEnter(object sender, EventArgs e)
        {
            // Entering highlights the control's bits in the grid; leaving, below, passes false to
            // restore them.
            HighLightBitsOfControl(sender, true);
        }

        private void Control_MouseLeave(object sender, EventArgs e)
        {
            HighLightBitsOfControl(sender, false);
        }

        /// <summary>
        /// Looks up the control's map entry and passes its register, first bit and width to the
        /// grid, so a multi-bit field is highlighted as one range.
        /// </summary>
        private void HighLightBitsOfControl(object sender, bool on)
        {
            XmlElement entry = ControlMapEntry(sender);
            // Bit and Width are parsed as decimal, and the register as hex with its "0x" prefix,
            // matching how AControlFiredSomething reads the same entry.
            registers.HighLightBits(Convert.ToByte(entry.GetAttribute("Register"), 16),
                                    byte.Parse(entry.GetAttribute("Bit")),
                                    byte.Parse(entry.GetAttribute("Width")),
                                    on);
        }

        // The second entry makes every register and bit writable; the first restores the map's flags
        private void comboBox_All_Registers_RW_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 1 turns every register and bit writable. Any other index, including -1,
            // applies the flags in WriteFlags.
            bool allWritable = (comboBox_All_Registers_RW.SelectedIndex == 1);

            // One pass per WriteFlags entry. WriteFlags itself is only read, so switching back to
            // index 0 restores the same per-register settings.
            for (int register = 0; register < WriteFlags.Length; register++)
            {
                // With allWritable false, the register's writability is its own Reg flag. With
                // WriteFlags[3].Reg false, register 3 is read-only under index 0 and writable
                // under index 1.
                registers.SetRegWriteEnabled((byte)register, allWritable || WriteFlags[register].Reg);

                // The eight bits of each register are set one by one, independent of the
                // register-level flag.
                for (byte bit = 0; bit < 8; bit++)
                {
                    // Each bit follows its own entry in WriteFlags[register].Bit unless every bit
                    // is forced writable.
                    registers.SetBitWriteEnabled((byte)register, bit, allWritable || WriteFlags[register].Bit[bit]);
                }
            }
        }
    }
}
