/*
 * Copies records from a source view to a target view through the host's COM API, one field at a
 * time, and handles records that are inactive in the source. CopyField reads a field from xHandle
 * and writes it to Handle through PutField, which either sets Value (verified) or calls
 * PutWithoutVerification. Inactive records take two passes: ResetInactiveRecord writes the active
 * value into the target record and updates it so the copy can change it, and SetInactiveRecords
 * later reads each saved record by key and writes its inactive value back. Each COM field object
 * taken here is released with FinalReleaseComObject once used, and failures are reported and
 * returned as false rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AccpacCOMAPI;

namespace CopyCompany
{
    static partial class ViewHelper
    {
        #region Field copy

        /// <summary>
        /// Copies one field's value from the source record (xHandle) to the target record
        /// (Handle): verified when the field asks for validation, without verification otherwise.
        /// An empty source value falls back to the field's AlternateField, as FieldPresentationValid
        /// does.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public static bool CopyField(CopyView view, CopyField field)
        {
            // Declared outside the try so the finally block can release whichever field objects
            // were obtained before a failure; either may still be null there.
            AccpacViewField viewSource = null;
            AccpacViewField viewTarget = null;

            try
            {
                viewSource = view.xHandle.Fields[field.Name];
                viewTarget = view.Handle.Fields[field.Name];

                Object oFieldValue = viewSource.Value;

                // The fallback needs a named AlternateField and a source value that converts to a
                // blank string: null converts to an empty string and "   " trims to empty, so both
                // take the alternate value, while 0 converts to "0" and is kept.
                if (!string.IsNullOrEmpty(field.AlternateField) && Convert.ToString(oFieldValue).Trim().Equals(string.Empty))
                {
                    oFieldValue = view.xHandle.Fields[field.AlternateField].Value;
                }

                // The target field is always the one named field.Name; only the value may come
                // from the alternate field.
                PutField(viewTarget, oFieldValue, field.Validate);
                return true;
            }
            catch
            {
                // Any exception, including an unknown field name, is reported with a message
                // naming the view and the field, and the caller gets false instead of the
                // exception.
                ShowErrors(view.Handle.Session, string.Format(Properties.Resources.MSG_CANNOT_COPY_FIELD, view.Name, field.Name));
                return false;
            }
            finally
            {
                // Final release drops the runtime callable wrapper at once instead of at garbage
                // collection; the IsComObject check skips objects that are not COM wrappers.
                if (viewSource != null && Marshal.IsComObject(viewSource)) Marshal.FinalReleaseComObject(viewSource);
                if (viewTarget != null && Marshal.IsComObject(viewTarget)) Marshal.FinalReleaseComObject(viewTarget);
            }
        }

        /// <summary>
        /// Setting Value lets the view verify the value; PutWithoutVerification stores it unchecked
        /// and takes it by reference, which is why it gets the local parameter oValue.
        /// </summary>
        private static void PutField(AccpacViewField viewField, Object oValue, bool validate)
        {
            if (validate)
            {
                viewField.Value = oValue;
            }
            else
            {
                viewField.PutWithoutVerification(ref oValue);
            }
        }

        #endregion

        #region Inactive records

        /// <summary>
        /// The target already holds the record and the source record is inactive. Inactive records
        /// cannot be changed, so the target record is made active and updated first; the second
        /// pass (SetInactiveRecords) makes it inactive again once everything is copied.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public static bool ResetInactiveRecord(CopyApplication appl, CopyView view)
        {
            AccpacViewField viewField = null;

            try
            {
                // The field is taken from the target (Handle), on the record it already holds.
                viewField = view.Handle.Fields[view.InactiveField.Name];

                // InactiveField.Value tells which raw value means inactive (see IsInactiveRecord), so
                // the active value is its opposite.
                bool bInactiveWhenSet = Convert.ToBoolean(view.InactiveField.Value);
                Object oActive;
                // The active value must match the field's storage type: when InactiveField.Value
                // is true, FLD_BOOL gets false, FLD_INT gets (short)0 and FLD_LONG gets 0; when it
                // is false they get true, 1 and 1. Any other type throws, which ends in the catch
                // below.
                switch (viewField.Type)
                {
                    case tagFieldTypeEnum.FLD_BOOL:
                        oActive = !bInactiveWhenSet;
                        break;
                    case tagFieldTypeEnum.FLD_INT:
                        // The cast boxes a 16-bit short to match FLD_INT, while FLD_LONG gets a
                        // plain int.
                        oActive = (short)(bInactiveWhenSet ? 0 : 1);
                        break;
                    case tagFieldTypeEnum.FLD_LONG:
                        oActive = bInactiveWhenSet ? 0 : 1;
                        break;
                    default:
                        throw new Exception(string.Format(Properties.Resources.MSG_UNHANDLE_INACTIVE_FIELD_TYPE, view.InactiveField.Name, viewField.Type));
                }

                PutField(viewField, oActive, view.InactiveField.Validate);
                // Update writes the active record now, so the later field copy can change it.
                view.Handle.Update();

                return true;
            }
            catch (Exception ex)
            {
                // Unlike CopyField, the message shown is the exception's own text, such as the
                // unhandled-type message above.
                ShowErrors(view.Handle.Session, ex.Message);
                return false;
            }
            finally
            {
                if (viewField != null && Marshal.IsComObject(viewField)) Marshal.FinalReleaseComObject(viewField);
            }
        }

        /// <summary>
        /// Second pass after all applications are copied: every record gathered by
        /// SaveInactiveRecord is read in the target by its key and gets its inactive value back.
        /// Each record advances the application progress bar.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool SetInactiveRecords(CopyApplication appl, CopySession copySession)
        {
            // Keys are view names resolved with GetView; each value lists the records of that view
            // whose inactive value must be restored.
            foreach (KeyValuePair<string, List<InactiveRecord>> pair in appl.InactiveViews)
            {
                CopyView view = appl.GetView(pair.Key);
                if (view == null)
                {
                    // An undefined view ends the whole pass with false; views handled before it
                    // keep their restored values.
                    DisplayError(string.Format(Properties.Resources.MSG_VIEW_UNDEFINED, pair.Key));

                    return false;
                }

                int iErrorCode = 0;

                try
                {
                    // Each dictionary entry gets its own Open, paired with the Close in the
                    // finally block.
                    view.Open(copySession.DBLinkFrom, copySession.DBLinkTo);

                    foreach (InactiveRecord record in pair.Value)
                    {
                        // Cancelling returns true, not false, and the finally block still closes
                        // the view.
                        if (copySession.Canceled()) return true;

                        // Clearing first leaves only the saved key fields set before Read looks
                        // the record up.
                        view.Handle.RecordClear();
                        foreach (CopyField key in record.Fields)
                        {
                            Object oKey = key.Value;
                            view.Handle.Fields[key.Name].PutWithoutVerification(ref oKey);
                        }

                        // A record that cannot be read in the target ends the pass with false.
                        if (!view.Handle.Read())
                        {
                            DisplayError(string.Format(Properties.Resources.MSG_CANNOT_READ_RECORD, Properties.Resources.TITLE_TARGET, view.Handle.Description, view.Handle.LastReturnCode));

                            return false;
                        }

                        // DoEvents lets the form process pending events, such as repainting this
                        // label, inside the loop.
                        copySession.LabelProgress.Text = view.Handle.Description + " " + DisplayKey(view.Handle, 0);
                        Application.DoEvents();

                        // Each record gets its own transaction around the put and Update;
                        // iErrorCode keeps the out value of the last begin or commit, which the
                        // finally block checks.
                        if (view.Transactioned)
                        {
                            copySession.DBLinkTo.TransactionBegin(out iErrorCode);
                        }

                        AccpacViewField viewField = view.Handle.Fields[record.InactiveField.Name];
                        PutField(viewField, record.InactiveField.Value, record.InactiveField.Validate);
                        // Released before Update, which needs only the view handle.
                        if (Marshal.IsComObject(viewField)) Marshal.FinalReleaseComObject(viewField);
                        view.Handle.Update();

                        if (view.Transactioned)
                        {
                            copySession.DBLinkTo.TransactionCommit(out iErrorCode);
                        }

                        // The bound check stops Value from passing Maximum, which a ProgressBar
                        // rejects with an exception.
                        if (copySession.ProgressBarApplication.Value < copySession.ProgressBarApplication.Maximum)
                            copySession.ProgressBarApplication.Value++;
                    }
                }
                catch (Exception ex)
                {
                    ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                    return false;
                }
                finally
                {
                    // cancel transaction if transactioned, and an error
                    if (view.Transactioned && iErrorCode > 0)
                    {
                        // Rollback runs only while iErrorCode is above zero; a failure of the
                        // rollback itself is reported and does not stop the Close below.
                        try
                        {
                            copySession.DBLinkTo.TransactionRollback(out iErrorCode);
                        }
                        catch (Exception ex)
                        {
                            ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                        }
                    }

                    try
                    {
                        // A Close failure is reported but does not change the result already
                        // chosen.
                        view.Close();
                    }
                    catch (Exception ex)
                    {
                        ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                    }
                }
            }

            // Reached when every listed view was restored.
            return true;
        }

        #endregion
    }
}
