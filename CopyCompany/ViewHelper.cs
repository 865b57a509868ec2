/*
 * Copies records from one company to another through the view API, driven by CopyApplication
 * descriptors deserialized from XML files beside the executable. Copy runs the descriptor's
 * commands in order, sending each to CopyOptionsRecord for a single record or to CopyRecords,
 * which routes some ROTOIDs to dedicated routines and otherwise copies through CopyRecord,
 * CopyKey, CopyFields and the recursive CopyDetails. Each CopyView, opened on DBLinkFrom and
 * DBLinkTo, is read through xHandle and written through Handle. Failures are shown in message
 * boxes and returned as false, which ends the run, and transactions on DBLinkTo roll back in
 * finally when an error code remains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using AccpacCOMAPI;
using LansaTra.AccpacAPI;

namespace CopyCompany
{
    static partial class ViewHelper
    {
        /// <summary>
        /// Joins the elements into one path with Path.Combine after trimming each. Leading elements
        /// that trim to empty are dropped, because sPath stays empty until a non-empty element
        /// arrives, so (" ", "a", "b") gives a\b. Empty elements later in the list leave the path
        /// unchanged. A rooted element replaces everything before it, as Path.Combine does. A null
        /// element throws on Trim, and no elements at all gives an empty string.
        /// </summary>
        public static string AppendPath(params string[] elements)
        {
            string sPath = string.Empty;

            for (int i = 0; i < elements.Length; i++)
            {
                string element = elements[i].Trim();

                if (!string.IsNullOrEmpty(sPath))
                {
                    sPath = Path.Combine(sPath, element);
                }
                else
                {
                    sPath = element;
                }
            }

            return sPath;
        }

        /// <summary>
        /// Shows the session's queued errors in frmErrorReport when there are any, and otherwise
        /// shows sDefaultError, which the catch blocks below pass as the exception's message.
        /// </summary>
        public static void ShowErrors(AccpacSession session, string sDefaultError)
        {
            // show errors
            if (session.Errors.Count > 0)
            {
                frmErrorReport errorReport = new frmErrorReport(session);
                errorReport.ShowDialog();

                // Cleared after the dialog closes so the same errors are not reported again by the
                // next failure on this session.
                session.Errors.Clear();
            }
            else
            {
                DisplayError(sDefaultError);
            }
        }

        /// <summary>
        /// Deserializes Applications.xml from the startup folder into an ApplicationList. Any
        /// failure, such as a missing file or malformed XML, is shown as an error and gives null,
        /// so callers must test for null.
        /// </summary>
        public static ApplicationList LoadApplicationList()
        {
            string xmlFile = Path.Combine(Application.StartupPath, "Applications.xml");
            TextReader fReader = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof (ApplicationList));
                fReader = new StreamReader(xmlFile);
                return (ApplicationList) serializer.Deserialize(fReader);
            }
            catch (Exception ex)
            {
                DisplayError("Error loading XML file " + xmlFile + ". Error=" + ex.Message);
                return null;
            }
            finally
            {
                // fReader is still null when the StreamReader constructor itself throws, hence the
                // check before closing.
                if (fReader != null) fReader.Close();
            }
        }

        
        /// <summary>
        /// Builds Descriptors\&lt;PgmID&gt;&lt;PgmVer&gt;.xml under the startup folder; for example
        /// PgmID "GL" with PgmVer "62A" gives Descriptors\GL62A.xml.
        /// </summary>
        public static string ApplicationXMLFileName(IAccpacApplication appl)
        {
            return Path.Combine(Application.StartupPath, "Descriptors\\" + appl.PgmID + appl.PgmVer + ".xml");
        }

        /// <summary>
        /// Lets callers test for a descriptor before LoadApplication, which would otherwise show an
        /// error dialog for a missing file.
        /// </summary>
        public static bool ApplicationXMLExists(IAccpacApplication appl)
        {
            return File.Exists(ApplicationXMLFileName(appl));
        }

        /// <summary>
        /// Same pattern as LoadApplicationList, applied to the descriptor path from
        /// ApplicationXMLFileName: returns the deserialized CopyApplication, or null after an error
        /// dialog.
        /// </summary>
        public static CopyApplication LoadApplication(AccpacApplication appl)
        {
            string xmlFile;
            TextReader fReader = null;

            xmlFile = ApplicationXMLFileName(appl);

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof (CopyApplication));
                fReader = new StreamReader(xmlFile);
                return (CopyApplication) serializer.Deserialize(fReader);
            }
            catch (Exception ex)
            {
                DisplayError("Error loading XML file " + xmlFile + ". Error=" + ex.Message);
                return null;
            }
            finally
            {
                if (fReader != null) fReader.Close();
            }
        }

        /// <summary>
        /// Treats the application as installed when a folder named PgmID+PgmVer exists under the
        /// configured programs path. A null ProgramsPath, or any exception while building or
        /// testing the path, gives false rather than an error.
        /// </summary>
        public static bool ApplicationInstalled(AccpacApplication appl)
        {
            AccpacConfig accpacConfig = AccpacConfig.GetInstance();
            if (accpacConfig.ProgramsPath == null)
                return false;

            // just check the directory exists
            try
            {
                return Directory.Exists(Path.Combine(accpacConfig.ProgramsPath, appl.PgmID + appl.PgmVer));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves the command's view and copies its single record. An unknown view name is an
        /// error (false). An unchecked option skips the command but still counts as success. A
        /// non-empty field list on the command replaces the view's default fields.
        /// </summary>
        public static bool CopyOptionsRecord(CopyApplication appl, CopyCommand command, CopySession copySession, Control labelProgress)
        {
            CopyView view;

            view = appl.GetView(command.Name);
            if (view == null)
            {
                DisplayError(string.Format(Properties.Resources.MSG_VIEW_UNDEFINED, command.Name));

                return false;
            }

            if (!OptionCopy(appl, view.Option)) return true;

            if (command.Fields.Count > 0)
            {
                return CopyOptionsRecord(appl, view, copySession, command.Fields, labelProgress);
            }

            return CopyOptionsRecord(appl, view, copySession, view.Fields, labelProgress);
        }

        /// <summary>
        /// Reads the one source record and the one target record, with no key put first in this
        /// method, then copies fields onto the target and updates it only when the copy left it
        /// dirty. This path never inserts: a missing record on either side is reported and gives
        /// false.
        /// </summary>
        public static bool CopyOptionsRecord(CopyApplication appl, CopyView view, CopySession copySession, List<CopyField> fields, Control labelProgress)
        {
            // Starts at 0 so that finally rolls back only when a TransactionBegin or
            // TransactionCommit left a positive code here.
            int iErrorCode = 0;
            bool bWritten = false;

            try
            {
                view.Open(copySession.DBLinkFrom, copySession.DBLinkTo);

                // check there is a source record
                if (view.xHandle.Read())
                {
                    SetProgressLabel(view.xHandle, 0,copySession, Properties.Resources.MSG_COPYING);
                    // check there is a target record, so can update
                    if (view.Handle.Read())
                    {
                        if (!CopyFields(appl, view, copySession, fields)) return false;

                        // An unchanged record is not rewritten, which also keeps bWritten false
                        // and skips the flush in finally.
                        if (view.Handle.Dirty)
                        {
                            if (view.Transactioned)
                            {
                                copySession.DBLinkTo.TransactionBegin(out iErrorCode);
                            }

                            view.Handle.Update();

                            if (view.Transactioned)
                            {
                                copySession.DBLinkTo.TransactionCommit(out iErrorCode);
                            }
                            bWritten = true;
                        }

                        return true;
                    }
                    else
                    {
                        DisplayError(string.Format(Properties.Resources.MSG_CANNOT_READ_RECORD,Properties.Resources.TITLE_TARGET, view.Handle.Description, view.Handle.LastReturnCode));
                    }
                }
                else
                {
                    DisplayError(string.Format(Properties.Resources.MSG_CANNOT_READ_RECORD,Properties.Resources.TITLE_SOURCE, view.Handle.Description, view.Handle.LastReturnCode));
                }
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions are reported from the target session's error list, with the exception
                // text as the fallback.
                ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                return false;
            }
            finally
            {
                // cancel transaction if transactioned, and an error
                if (view.Transactioned && iErrorCode > 0)
                {
                    // The rollback has its own try so a failure there is reported and the close
                    // below still runs.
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
                    // Close runs on every exit, including the early returns inside the try. The
                    // flush happens only after a successful Update.
                    view.Close();
                    if (bWritten) copySession.FlushSessionTo();
                }
                catch (Exception ex)
                {
                    ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                }
            }
        }

        /// <summary>
        /// Decides whether the current source record is inactive by reading the source field named
        /// by InactiveField and comparing it with InactiveField.Value taken as a boolean. If Value
        /// is true, a true or non-zero field means inactive; if false, a false or zero field does.
        /// For example, Value true with an FLD_INT field holding 1 gives true. A conversion failure
        /// gives false (active), and field types other than bool, int and long throw.
        /// </summary>
        public static bool IsInactiveRecord(CopyApplication appl, CopyView view)
        {
            Object oField = view.xHandle.Fields[view.InactiveField.Name].Value;
            switch (view.xHandle.Fields[view.InactiveField.Name].Type)
            {
                case tagFieldTypeEnum.FLD_BOOL:
                    try
                    {
                        if (Convert.ToBoolean(view.InactiveField.Value))
                        {
                            return Convert.ToBoolean(oField);
                        }
                        else
                        {
                            return !Convert.ToBoolean(oField);
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                case tagFieldTypeEnum.FLD_INT:
                    try
                    {
                        if (Convert.ToBoolean(view.InactiveField.Value))
                        {
                            return Convert.ToInt16(oField) != 0;
                        }
                        else
                        {
                            return Convert.ToInt16(oField) == 0;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                case tagFieldTypeEnum.FLD_LONG:
                    try
                    {
                        if (Convert.ToBoolean(view.InactiveField.Value))
                        {
                            return Convert.ToInt32(oField) != 0;
                        }
                        else
                        {
                            return Convert.ToInt32(oField) == 0;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                default:
                    throw new Exception(string.Format(Properties.Resources.MSG_UNHANDLE_INACTIVE_FIELD_TYPE,view.InactiveField.Name, view.xHandle.Fields[view.InactiveField.Name].Type));
            }

        }

        /// <summary>
        /// Returns true at once for an active record. For an inactive one it registers the view
        /// with appl.AddInactiveRecord; when the target record exists it also returns the result of
        /// ResetInactiveRecord, while a new target record needs no reset. Exceptions, including the
        /// unhandled-type one from IsInactiveRecord, are shown and give false, which stops the
        /// caller's copy.
        /// </summary>
        public static bool SaveInactiveRecord(CopyApplication appl, CopyView view)
        {
            try
            {
                if (!IsInactiveRecord(appl, view)) return true;

                appl.AddInactiveRecord(view);

                return !view.Exists || ResetInactiveRecord(appl, view);
            }
            catch (Exception Ex)
            {
                DisplayException(Ex);
                return false;
            }
        }

        /// <summary>
        /// Copies each source header and its detail views. filterItems limits the ICBOMD detail to
        /// lines whose COMPBOMNO is empty; CopyRecords calls this first with true and then with
        /// false. An existing header is updated when something changed. A new header is inserted
        /// only when the ICBOMD detail reports unposted revisions.
        /// </summary>
        private static bool CopyICBOMH(CopyApplication appl, CopySession copySession, CopyCommand command, bool filterItems)
        {
            CopyView view;
            List<CopyView> details;

            view = appl.GetView(command.Name);
            if (view == null)
            {
                DisplayError(string.Format(Properties.Resources.MSG_VIEW_UNDEFINED, command.Name));

                return false;
            }

            // don't really need the option, more for debugging
            if (!OptionCopy(appl, view.Option)) return true;

            // A failed licence check on the target session skips the view with true, the same as
            // an unchecked option.
            if (!string.IsNullOrEmpty(view.License) && copySession.DBLinkTo.Session.LicenseStatus(view.License, "") != tagLicenseStatus.LICENSE_OK) return true;

            // AppActive names an application that must be active in the target company; otherwise
            // the view is skipped with true.
            if (!string.IsNullOrEmpty(view.AppActive))
            {
                if (!IsAppActive(copySession, view.AppActive)) return true;
            }

            // Command views that have no fields borrow the fields of the header's view with the
            // same name, and are dropped when the header has none. Command views with fields are
            // used as given. Without command views, all of the header's views are used. Borrowing
            // assigns to xView.Fields, so the command's view keeps those fields afterwards.
            if (command.Views.Count > 0)
            {
                details = new List<CopyView>();

                foreach (CopyView xView in command.Views)
                {
                    if (xView.Fields.Count == 0)
                    {
                        if (view.GetView(xView.Name) != null)
                        {
                            xView.Fields = view.GetView(xView.Name).Fields;
                            details.Add(xView);
                        }
                    }
                    else
                    {
                        details.Add(xView);
                    }
                }
            }
            else
            {
                details = view.Views;
            }

            try
            {
                view.Open(copySession.DBLinkFrom, copySession.DBLinkTo);

                view.xHandle.RecordClear();
                view.xHandle.Browse(view.Filter, true);
                // Cancel is tested here and again inside the loop. Either path ends with true, and
                // headers copied before the cancel stay written.
                while (view.xHandle.Fetch() && !copySession.Canceled())
                {
                    SetProgressLabel(view.xHandle, 0,copySession, Properties.Resources.MSG_COPYING);

                    bool existsUnposted = false;

                    if (copySession.Canceled()) return true;

                    bool written = false;

                    // The target is cleared before the key is copied so that values from the
                    // previous header are not carried into this one.
                    view.Handle.RecordClear();

                    // copy the header record - the key fields only
                    if (!CopyKey(view, 0)) return false;

                    // Exists decides between Update and Insert below, and SaveInactiveRecord reads
                    // it, so it must be set before that call.
                    view.Exists = view.Handle.Read();

                    if (view.InactiveField != null && !SaveInactiveRecord(appl, view)) return false;

                    // The command's field list, when non-empty, overrides the view's fields for
                    // the header only; details keep their own lists.
                    List<CopyField> fs = command.Fields.Count > 0 ? command.Fields : view.Fields;
                    if (!CopyFields(appl, view, copySession, fs)) return false;

                    // for each detail
                    foreach (CopyView xView in details)
                    {
                        CopyView detail = view.GetView(xView.Name);
                        if (detail == null)
                        {
                            DisplayError(string.Format(Properties.Resources.MSG_VIEW_UNDEFINED, xView.Name));

                            return false;
                        }

                        string detailFilter = string.Empty;
                        if (filterItems && detail.Name.Equals("ICBOMD", StringComparison.CurrentCultureIgnoreCase))
                        {
                            detailFilter = "COMPBOMNO=\"\"";
                        }

                        if (!CopyDetails(appl, copySession, view, detail, detail.Fields, detailFilter)) return false;

                        // For ICBOMD, unposted revisions on an existing header are saved at once
                        // with Update. For a new header, the same flag is what later permits the
                        // Insert.
                        if (detail.Name.Equals("ICBOMD", StringComparison.CurrentCultureIgnoreCase))
                        {
                            existsUnposted = detail.Handle.UnpostedRevisions;
                            if (view.Exists && existsUnposted)
                            {
                                view.Handle.Update();
                            }
                        }

                        // written latches the first detail handle reporting unposted revisions and
                        // is not reset for the rest of this header.
                        if (!written)
                        {
                            written = detail.Handle.UnpostedRevisions;
                        }
                    }

                    // An existing header is updated if a detail had revisions or the header itself
                    // is dirty. A new header is inserted only when existsUnposted was set by the
                    // ICBOMD detail; otherwise it is not written.
                    if (view.Exists)
                    {
                        if (!written)
                        {
                            written = view.Handle.Dirty;
                        }
                        if (written)
                        {
                            view.Handle.Update();
                        }
                    }
                    else if (existsUnposted)
                    {
                        view.Handle.Insert();
                    }
                    // Post runs for each fetched header whenever the view asks for it, whether or
                    // not anything was written.
                    if (view.Post)
                    {
                        view.Handle.Post();
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                return false;
            }
            finally
            {
                // Close is guarded separately so a close failure is reported without replacing the
                // result already being returned.
                try
                {
                    view.Close();
                }
                catch (Exception ex)
                {
                    ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                }
            }
        }

        /// <summary>
        /// Inserts the lines that CopyEMPDDetails held back. Each dRepay entry maps a source
        /// EARNDED (key) to its REPAYID (value). For an entry not yet handled, the target is probed
        /// with EARNDED set to the value. Only when that read fails is the source line with EARNDED
        /// equal to the key read, copied with its child views, and inserted. Any insert forces
        /// another pass. For example, {"A"→"B"} with no "B" line in the target inserts "A" in the
        /// first pass, skips it in the second, and stops.
        /// </summary>
        public static bool CopyEMPDRepay(CopyApplication appl, CopySession copySession, CopyView header, CopyView detail, List<CopyField> fields, Dictionary<string,string> dRepay)
        {
            if (detail == null) return true;
            if (fields == null) return true;
            if (fields.Count < 1) return true;

            // don't really need the option, more for debugging
            if (!OptionCopy(appl, detail.Option)) return true;

            if (!string.IsNullOrEmpty(detail.License) && detail.Handle.Session.LicenseStatus(detail.License, "") != tagLicenseStatus.LICENSE_OK) return true;

            if (!string.IsNullOrEmpty(detail.AppActive))
            {
                if (!IsAppActive(copySession, detail.AppActive)) return true;
            }

            // copying is true only from RecordClear until a completed Insert, so the finally rolls
            // back the open DBLinkTo transaction only when an exception or a failed copy
            // interrupts a line.
            bool copying = false;
            try
            {
                Dictionary<string, bool> dRepayed = new Dictionary<string, bool>();

                bool done = false;
                while (!done && !copySession.Canceled())
                {
                    done = true;
                    foreach (KeyValuePair<string, string> pair in dRepay)
                    {
                        Object oRepayID = pair.Key;
                        Object oEarning = pair.Value;

                        if (!dRepayed.ContainsKey(oRepayID.ToString()))
                        {
                            // A successful Read here means the target already has a line for the
                            // value, and the entry is left alone in this pass.
                            detail.Handle.Fields["EARNDED"].PutWithoutVerification(ref oEarning);
                            if (!detail.Handle.Read())
                            {
                                detail.xHandle.Fields["EARNDED"].PutWithoutVerification(ref oRepayID);
                                if (detail.xHandle.Read())
                                {
                                    SetProgressLabel(detail.xHandle, 0, copySession, Properties.Resources.MSG_COPYING);

                                    // A cancel returns before copying is set, so no rollback
                                    // follows it.
                                    if (copySession.Canceled()) return true;

                                    copying = true;
                                    detail.Handle.RecordClear();

                                    // A new target record is generated before CopyFields fills it
                                    // from the source line.
                                    detail.Handle.RecordGenerate(false);

                                    if (!CopyFields(appl, detail, copySession, fields))
                                        return false;

                                    foreach (CopyView xView in detail.Views)
                                    {
                                        if (!CopyDetails(appl, copySession, detail, xView, xView.Fields, xView.Filter))
                                            return false;
                                    }

                                    detail.Handle.Insert();
                                    copying = false;

                                    // Recording the key prevents the same entry from being
                                    // inserted in the next pass.
                                    dRepayed.Add(oRepayID.ToString(), true);
                                    done = false;
                                }
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ShowErrors(detail.Handle.Session, ex.Message);
                return false;
            }
            finally
            {
                // cancel transaction if transactioned, and an error
                if (detail.Transactioned && copying)
                {
                    try
                    {
                        int iErrorCode;
                        copySession.DBLinkTo.TransactionRollback(out iErrorCode);
                    }
                    catch (Exception ex)
                    {
                        ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                    }
                }
            }

        }

        /// <summary>
        /// A variant of CopyDetails for the detail selected in CopyEMPLRecord. Source lines with a
        /// non-empty REPAYID are not copied here but collected into dRepay for CopyEMPDRepay to
        /// insert after the header is written. All other lines are copied one by one, each in its
        /// own transaction when the view is transactioned.
        /// </summary>
        public static bool CopyEMPDDetails(CopyApplication appl, CopySession copySession, CopyView header, CopyView detail, List<CopyField> fields, Dictionary<string, string> dRepay)
        {
            int iErrorCode = 0;

            if (detail == null) return true;
            if (fields == null) return true;
            if (fields.Count < 1) return true;

            // don't really need the option, more for debugging
            if (!OptionCopy(appl, detail.Option)) return true;

            if (!string.IsNullOrEmpty(detail.License) && detail.Handle.Session.LicenseStatus(detail.License, "") != tagLicenseStatus.LICENSE_OK) return true;

            if (!string.IsNullOrEmpty(detail.AppActive))
            {
                if (!IsAppActive(copySession, detail.AppActive)) return true;
            }

            try
            {
                // With DeleteDetails, the target lines are removed first and every source line is
                // then inserted fresh instead of being matched by key.
                if (header.DeleteDetails && !DeleteDetails(copySession, detail)) return false;

                detail.xHandle.RecordClear();
                detail.xHandle.Browse(string.Empty, true);

                // Unlike CopyDetails, the browse uses no filter, so the whole source detail set is
                // read. Cancel is checked only inside the loop.
                while (detail.xHandle.Fetch())
                {

                    /*
                     * A dictionary that holds a list of repayment items is built.  A repayment item is identified 
                     * by a repay # (REPAYID)
                     * 
                     * a) if the dRepay doesn't already contain the repayment item
                     * b) if the EARNDED is set up in the rates in the TO database
                     * c) if the REPAYID is not set up in the destination database  -  
                     * then create a new repayment item with the details of the earning bonus change
                     * 
                     * This process detects new items that have been added, but it can't detect if something has been changed.
                     */

                    Object oEarn = detail.xHandle.Fields["REPAYID"].Value;
                    // A null or empty REPAYID sends the line down the normal copy path below.
                    if (oEarn != null)
                    {
                        if (!string.IsNullOrEmpty(oEarn.ToString()))
                        {
                            Object oRepayID = detail.xHandle.Fields["EARNDED"].Value;
                            dRepay.Add(oRepayID.ToString(), oEarn.ToString());
                            continue;
                        }
                    }

                    SetProgressLabel(detail.xHandle, 0, copySession, Properties.Resources.MSG_COPYING);

                    if (copySession.Canceled()) return true;

                    bool written = false;
                    if (detail.Transactioned)
                    {
                        copySession.DBLinkTo.TransactionBegin(out iErrorCode);
                    }


                    // After a delete, no key is copied and no Read is done, because the target
                    // lines were just removed.
                    if (header.DeleteDetails)
                    {
                        detail.Exists = false;
                    }
                    else
                    {
                        // copy the detail record - the key fields only
                        if (!CopyKey(detail, 0)) return false;

                        detail.Exists = detail.Handle.Read();
                    }

                    // A new line gets a generated record before the field copy. An existing line
                    // keeps the values Read loaded, so copying unchanged fields leaves Dirty
                    // false.
                    if (!detail.Exists)
                    {
                        detail.Handle.RecordGenerate(false);
                    }

                    if (!CopyFields(appl, detail, copySession, fields))
                        return false;

                    // Child views are copied recursively with this line as their header. After
                    // each one, this line's own UnpostedRevisions flag is sampled into written.
                    foreach (CopyView xView in detail.Views)
                    {
                        if (!CopyDetails(appl, copySession, detail, xView, xView.Fields, xView.Filter))
                            return false;

                        if (!written)
                        {
                            written = detail.Handle.UnpostedRevisions;
                        }
                    }

                    if (detail.Exists)
                    {
                        if (!written)
                        {
                            written = detail.Handle.Dirty;
                        }
                        if (written)
                        {
                            detail.Handle.Update();
                        }
                    }
                    else
                    {
                        detail.Handle.Insert();
                    }

                    if (detail.Transactioned)
                    {
                        copySession.DBLinkTo.TransactionCommit(out iErrorCode);
                        // A level still open after the commit is the header's transaction, which
                        // is not this line's to roll back.
                        iErrorCode = 0;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ShowErrors(detail.Handle.Session, ex.Message);
                return false;
            }
            finally
            {
                // cancel transaction if transactioned, and an error
                if (detail.Transactioned && iErrorCode > 0)
                {
                    try
                    {
                        copySession.DBLinkTo.TransactionRollback(out iErrorCode);
                    }
                    catch (Exception ex)
                    {
                        ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one fetched header and its details inside an optional header transaction. Details
        /// with ROTOID UP0008 or CP0008 go through CopyEMPDDetails, which collects held-back lines
        /// into dRepay, and the header is written right after them. Other details go through
        /// CopyDetails. After the final header write, CopyEMPDRepay inserts the held-back lines,
        /// and the header is updated again if that left unposted revisions.
        /// </summary>
        private static bool CopyEMPLRecord(CopyApplication appl, CopyView view, CopySession copySession, CopyCommand command, IEnumerable<CopyView> details)
        {
            int iErrorCode = 0;

            try
            {
                SetProgressLabel(view.xHandle, 0,copySession, Properties.Resources.MSG_COPYING);

                if (copySession.Canceled()) return true;

                bool written = false;
                if (view.Transactioned)
                {
                    copySession.DBLinkTo.TransactionBegin(out iErrorCode);
                }

                view.Handle.Init();
                // copy the header record - the key fields only
                if (!CopyKey(view, 0)) return false;

                // Read loads the target header when the key matches, and Exists then steers Update
                // or Insert.
                view.Exists = view.Handle.Read();

                if (view.InactiveField != null && !SaveInactiveRecord(appl, view)) return false;

                List<CopyField> fs = command.Fields.Count > 0 ? command.Fields : view.Fields;
                if (!CopyFields(appl, view, copySession, fs)) return false;

                Dictionary<string, string> dRepay = new Dictionary<string, string>();

                CopyView detailRepay = null;

                // for each detail
                foreach (CopyView xView in details)
                {
                    CopyView detail = view.GetView(xView.Name);
                    if (detail == null)
                    {
                        DisplayError(string.Format(Properties.Resources.MSG_VIEW_UNDEFINED, xView.Name));

                        return false;
                    }

                    String sROTOID = xView.ROTOID.ToUpper();

                    if (sROTOID == "UP0008" || sROTOID == "CP0008")
                    {
                        detailRepay = detail;

                        if (!CopyEMPDDetails(appl, copySession, view, detail, detail.Fields, dRepay))
                            return false;

                        // The header is written as soon as this detail is done. Setting Exists
                        // after Insert makes the final block below Update instead of inserting a
                        // second time.
                        if (view.Exists)
                        {
                            if (!written)
                            {
                                written = view.Handle.Dirty;
                            }
                            if (written)
                            {
                                view.Handle.Update();
                            }
                        }
                        else
                        {
                            view.Handle.Insert();
                            view.Exists = true;
                        } 

                    }
                    else
                    {
                        if (!CopyDetails(appl, copySession, view, detail, detail.Fields, detail.Filter))
                            return false;
                    }

                    // The latch samples the detail handle after every detail, so any detail with
                    // unposted revisions forces the header Update.
                    if (!written)
                    {
                        written = detail.Handle.UnpostedRevisions;
                    }
                }

                if (view.Exists)
                {
                    if (!written)
                    {
                        written = view.Handle.Dirty;
                    }
                    if (written)
                    {
                        view.Handle.Update();
                    }
                }
                else
                {
                    view.Handle.Insert();
                }

                // Held-back lines are inserted only after the header and the ordinary lines have
                // been written. An empty dRepay means nothing was held back.
                if (detailRepay != null && dRepay.Count > 0)
                {
                    if (!CopyEMPDRepay(appl, copySession, view, detailRepay, detailRepay.Fields, dRepay))
                        return false;

                    if (detailRepay.Handle.UnpostedRevisions)
                    {
                        view.Handle.Update();
                    }

                }

                if (view.Transactioned)
                {
                    copySession.DBLinkTo.TransactionCommit(out iErrorCode);
                }

                return true;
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
                    try
                    {
                        copySession.DBLinkTo.TransactionRollback(out iErrorCode);
                    }
                    catch (Exception ex)
                    {
                        ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Handles UP0014/CP0014 commands for CopyRecords. It applies the same option, licence,
        /// active-application and detail-selection rules as the default path, then browses the
        /// source header from its minimum key and passes each record to CopyEMPLRecord, returning
        /// false at the first failure.
        /// </summary>
        public static bool CopyEMPL(CopyApplication appl, CopySession copySession, CopyCommand command)
        {
            CopyView view;
            List<CopyView> details;

            view = appl.GetView(command.Name);
            if (view == null)
            {
                DisplayError(string.Format(Properties.Resources.MSG_VIEW_UNDEFINED, command.Name));

                return false;
            }

            // don't really need the option, more for debugging
            if (!OptionCopy(appl, view.Option)) return true;

            if (!string.IsNullOrEmpty(view.License) && copySession.DBLinkTo.Session.LicenseStatus(view.License, "") != tagLicenseStatus.LICENSE_OK) return true;

            if (!string.IsNullOrEmpty(view.AppActive))
            {
                if (!IsAppActive(copySession, view.AppActive)) return true;
            }

            if (command.Views.Count > 0)
            {
                details = new List<CopyView>();

                foreach (CopyView xView in command.Views)
                {
                    if (xView.Fields.Count == 0)
                    {
                        if (view.GetView(xView.Name) != null)
                        {
                            xView.Fields = view.GetView(xView.Name).Fields;
                            details.Add(xView);
                        }
                    }
                    else
                    {
                        details.Add(xView);
                    }
                }
            }
            else
            {
                details = view.Views;
            }

            try
            {
                view.Open(copySession.DBLinkFrom, copySession.DBLinkTo);

                view.xHandle.RecordClear();

                // The key fields are set to their minimums so the browse starts at the first
                // record.
                PutMinKey(view.xHandle);

                view.xHandle.Browse(view.Filter, true);
                while (view.xHandle.Fetch() && !copySession.Canceled())
                {
                    if (!CopyEMPLRecord(appl, view, copySession, command, details))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ShowErrors(copySession.DBLinkFrom.Session, ex.Message);
                return false;
            }
            finally
            {
                try
                {
                    view.Close();
                }
                catch (Exception ex)
                {
                    ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                }
            }
        }

        /// <summary>
        /// Tests whether the target holds the earning by putting it into the target's EARNDED and
        /// reading. A null or empty code counts as present, so a record with no link is never held
        /// back. The put and the Read replace the target handle's current record.
        /// </summary>
        private static bool EarningExists(CopyView view, Object oEarning)
        {
            if (oEarning == null) return true;
            if (string.IsNullOrEmpty(oEarning.ToString())) return true;

            view.Handle.Fields["EARNDED"].PutWithoutVerification(ref oEarning);
            return view.Handle.Read();
        }

        /// <summary>
        /// Copies records whose copy depends on other earnings already being in the target. Each
        /// pass browses all source records and copies those not yet copied whose LINKEARN and
        /// REPAYID earnings exist in the target. When a detail source view was found, each
        /// OWNERTYPE = 1 owner must also exist. Owners equal to the current earning are skipped in
        /// that check and remembered in dAdded, and each dAdded entry is copied once more after the
        /// passes end.
        /// </summary>
        private static bool CopyDTLM(CopyApplication appl, CopySession copySession, CopyCommand command)
        {
            CopyView view;
            List<CopyView> details;
            CopyView viewSource = null;

            view = appl.GetView(command.Name);
            if (view == null)
            {
                DisplayError(string.Format(Properties.Resources.MSG_VIEW_UNDEFINED, command.Name));

                return false;
            }

            // don't really need the option, more for debugging
            if (!OptionCopy(appl, view.Option)) return true;

            if (!string.IsNullOrEmpty(view.License) && copySession.DBLinkTo.Session.LicenseStatus(view.License, "") != tagLicenseStatus.LICENSE_OK) return true;

            if (!string.IsNullOrEmpty(view.AppActive))
            {
                if (!IsAppActive(copySession, view.AppActive)) return true;
            }

            if (command.Views.Count > 0)
            {
                details = new List<CopyView>();

                foreach (CopyView xView in command.Views)
                {
                    if (xView.Fields.Count == 0)
                    {
                        if (view.GetView(xView.Name) != null)
                        {
                            xView.Fields = view.GetView(xView.Name).Fields;
                            details.Add(xView);
                        }
                    }
                    else
                    {
                        details.Add(xView);
                    }
                }
            }
            else
            {
                details = view.Views;
            }

            // Need to find the detail deductions/benefits and deal with them separately 
            foreach (CopyView detail in details)
            {
                // viewSource is the first detail whose ROTOID pairs with the header's, UP0015
                // under UP0007 or CP0015 under CP0007. When none is found, no owner check is done
                // and the final dAdded pass is skipped.
                if (view.ROTOID.ToUpper() == "UP0007")
                {
                    if (detail.ROTOID.ToUpper().Equals("UP0015"))
                        viewSource = detail;
                } else if (view.ROTOID.ToUpper() == "CP0007")
                {
                    if (detail.ROTOID.ToUpper().Equals("CP0015"))
                        viewSource = detail;
                }

                if (viewSource != null)
                    break;
            }

            try
            {
                view.Open(copySession.DBLinkFrom, copySession.DBLinkTo);

                bool done = false;

                view.xHandle.RecordClear();
                view.xHandle.Browse(view.Filter, true);

                Dictionary<string,bool> dMultiple = new Dictionary<string,bool>();
                Dictionary<string, bool> dAdded = new Dictionary<string,bool>();

                // Repeats full passes over the source until a pass copies nothing new: a deduction
                // whose LINKEARN or REPAYID names another earning can only be copied once that
                // earning exists in the target, so each pass may unblock more records. The done
                // flag starts false to force the first pass.
                while (!done && !copySession.Canceled())
                {
                    done = true;
                    view.xHandle.RecordClear();
                    // Every pass browses with an empty filter, so view.Filter from the first
                    // Browse above does not limit the passes.
                    view.xHandle.Browse(string.Empty, true);


                    while (view.xHandle.Fetch() && !copySession.Canceled())
                    {
                        string oEarning = view.xHandle.Fields["EARNDED"].Value.ToString();

                        // first check if this has been added previously - this happens when there are multiple
                        //   payroll deductions set up.  These previously set up items need to be added later
                        //   and only processed once - hence a second dictionary
                        if (!dMultiple.ContainsKey(oEarning))
                        {

                            // Both link checks probe the target view, so they test whether the
                            // linked earnings have already reached the target.
                            if (EarningExists(view, view.xHandle.Fields["LINKEARN"].Value))
                            {
                                if (EarningExists(view, view.xHandle.Fields["REPAYID"].Value))
                                {
                                    // Identify if there are FTP in and ACH payments that will hit it
                                    bool Continue = true;
                                    if (viewSource != null)
                                    {
                                        // The browse below uses a fixed OWNERTYPE filter, not
                                        // Filter. Filter is reset here and may be set below to
                                        // exclude this earning's own owner lines.
                                        viewSource.Filter = string.Empty;
                                        viewSource.xHandle.RecordClear();
                                        viewSource.xHandle.Browse("(OWNERTYPE = 1)", true);

                                        // Stops at the first owner whose earning is missing from
                                        // the target, leaving Continue false so this record waits
                                        // for a later pass.
                                        while (Continue && viewSource.xHandle.Fetch())
                                        {
                                            string oOwnerID = viewSource.xHandle.Fields["OWNERID"].Value.ToString();

                                            if (!oEarning.Equals(oOwnerID))
                                            {
                                                Continue = EarningExists(view, viewSource.xHandle.Fields["OWNERID"].Value);
                                            }
                                            else
                                            {
                                                // EscapeQuotes doubles any quote so the owner code
                                                // stays a single quoted literal; owner A"B gives
                                                // OWNERID != "A""B".
                                                viewSource.Filter = string.Format("OWNERID != \"{0}\"",ViewHelper.EscapeQuotes(oOwnerID));
                                                if (!dAdded.ContainsKey(oOwnerID))
                                                {
                                                    dAdded.Add(oOwnerID, true);
                                                }
                                            }
                                        }
                                    }

                                    if (Continue)
                                    {
                                        // CopyRecord copies the record just fetched on
                                        // view.xHandle. The owner scan browsed viewSource and the
                                        // link checks moved only the target handle, so the fetched
                                        // record is still current.
                                        if (CopyRecord(appl, view, copySession, command, details))
                                        {
                                            // dMultiple makes later passes skip this earning, and
                                            // done = false requests another pass because this copy
                                            // may satisfy other records' links.
                                            dMultiple.Add(oEarning, true);
                                            done = false;
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // find the multiple
                if (viewSource == null) return true;

                // Each remembered owner is read from the source by EARNDED and copied again
                // through CopyRecord, which updates or inserts according to what the target
                // already holds.
                foreach (KeyValuePair<string, bool> pair in dAdded)
                {
                    Object oKey = pair.Key;
                    // Clearing Filter removes any exclusion set during the passes before this copy
                    // runs.
                    viewSource.Filter = string.Empty;
                    view.xHandle.RecordClear();
                    view.xHandle.Fields["EARNDED"].PutWithoutVerification(ref oKey);
                    if (view.xHandle.Read())
                    {
                        if (!CopyRecord(appl, view, copySession, command, details))
                            return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                return false;
            }
            finally
            {
                try
                {
                    view.Close();
                }
                catch (Exception ex)
                {
                    ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                }
            }
        }

        /// <summary>
        /// Writes the record already fetched on xHandle, and its details, to the target in an
        /// optional transaction. It copies the key, reads to learn whether the target exists,
        /// handles inactive records, copies fields and then each detail, updates when changed or
        /// inserts when new, posts if asked, and commits. Any failure is reported and gives false.
        /// Finally rolls back when an error code is set and restores normal access for CS0011.
        /// </summary>
        private static bool CopyRecord(CopyApplication appl, CopyView view, CopySession copySession, CopyCommand command, IEnumerable<CopyView> details)
        {
            int iErrorCode = 0;

            try
            {
                SetProgressLabel(view.xHandle, 0, copySession, Properties.Resources.MSG_COPYING);

                if (copySession.Canceled()) return true;

                // some views are restricted from write access - CS0011 needs import access

                if (view.ROTOID.ToUpper() == "CS0011")
                    view.Handle.SystemAccess = tagSystemAccessEnum.VIEW_SYSACCS_IMPORT;

                bool written = false;
                if (view.Transactioned)
                {
                    copySession.DBLinkTo.TransactionBegin(out iErrorCode);
                }

                view.Handle.Init();
                // copy the header record - the key fields only
                if (!CopyKey(view, 0)) return false;
                // For UP0029, existence comes from the handle's Exists property and the result of
                // Read is ignored, although Read is still called.
                if (view.ROTOID.ToUpper() == "UP0029")
                {
                    view.Exists = view.Handle.Exists;
                    view.Handle.Read();
                } else
                {
                    view.Exists = view.Handle.Read();
                }

                
                if (view.InactiveField != null && !SaveInactiveRecord(appl, view)) return false;

                List<CopyField> fs = command.Fields.Count > 0 ? command.Fields : view.Fields;
                if (!view.Exists && (view.ROTOID.ToUpper() == "CP0022" || view.ROTOID.ToUpper() == "UP0022" || view.ROTOID.ToUpper() == "CP0007" || view.ROTOID.ToUpper() == "UP0007"))
                {
                    view.Handle.Init();
                }
                if (!CopyFields(appl, view, copySession, fs)) return false;

                // for each detail
                foreach (CopyView xView in details)
                {
                    CopyView detail = view.GetView(xView.Name);
                    if (detail == null)
                    {
                        DisplayError(string.Format(Properties.Resources.MSG_VIEW_UNDEFINED, xView.Name));

                        return false;
                    }

                    if (!CopyDetails(appl, copySession, view, detail, detail.Fields, detail.Filter)) return false;

                    if (!written)
                    {
                        written = detail.Handle.UnpostedRevisions;
                    }
                }

                // An existing record is updated only when a detail reported unposted revisions or
                // the header is dirty. A new record is always inserted.
                if (view.Exists)
                {
                    if (!written)
                    {
                        written = view.Handle.Dirty;
                    }
                    if (written)
                    {
                        view.Handle.Update();
                    }
                }
                else
                {
                    view.Handle.Insert();
                }

                if (view.Post)
                {
                    view.Handle.Post();
                }

                if (view.Transactioned)
                {
                    copySession.DBLinkTo.TransactionCommit(out iErrorCode);
                }

                return true;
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
                    try
                    {
                        copySession.DBLinkTo.TransactionRollback(out iErrorCode);
                    }
                    catch (Exception ex)
                    {
                        ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                    }
                }
                // Access is reset on every exit, including early false returns, so the next record
                // starts with normal access.
                if (view.ROTOID.ToUpper() == "CS0011")
                    view.Handle.SystemAccess = tagSystemAccessEnum.VIEW_SYSACCS_NORMAL;
            }
        }

        /// <summary>
        /// Dispatches a CopyRecords command by the view's ROTOID. IC0200 runs CopyICBOMH with
        /// filterItems true and then false, stopping if the first call fails. UP0014/CP0014 go to
        /// CopyEMPL and UP0007/CP0007 go to CopyDTLM; those routines make their own option and
        /// licence checks. All other views are browsed from the minimum key and copied through
        /// CopyRecord.
        /// </summary>
        public static bool CopyRecords(CopyApplication appl, CopySession copySession, CopyCommand command)
        {
            CopyView view;
            List<CopyView> details;

            view = appl.GetView(command.Name);
            if (view == null)
            {
                DisplayError(string.Format(Properties.Resources.MSG_VIEW_UNDEFINED, command.Name));

                return false;
            }

            switch (view.ROTOID.ToUpper())
            {
                case "IC0200":  // IC BOM Header are processed twice, once for exploded and once for not exploded
                    if (CopyICBOMH(appl, copySession, command, true))
                    {
                        return CopyICBOMH(appl, copySession, command, false);
                    }
                    return false;
                case "UP0014":
                case "CP0014":  // Pay Period Calendar needs to be handled seperately
                    return CopyEMPL(appl, copySession, command);
                case "UP0007":
                case "CP0007":  // DTLM needs to be handled seperately
                    return CopyDTLM(appl, copySession, command);
                default:
                    // don't really need the option, more for debugging
                    if (!OptionCopy(appl, view.Option)) return true;

                    // for AP/AR - could also check if the view is set to read only
                    if (!string.IsNullOrEmpty(view.License) && copySession.DBLinkTo.Session.LicenseStatus(view.License, "") != tagLicenseStatus.LICENSE_OK) return true;

                    if (!string.IsNullOrEmpty(view.AppActive))
                    {
                        if (!IsAppActive(copySession, view.AppActive)) return true;
                    }

                    if (command.Views.Count > 0)
                    {
                        details = new List<CopyView>();

                        foreach (CopyView xView in command.Views)
                        {
                            if (xView.Fields.Count == 0)
                            {
                                if (view.GetView(xView.Name) != null)
                                {
                                    xView.Fields = view.GetView(xView.Name).Fields;
                                    details.Add(xView);
                                }
                            }
                            else
                            {
                                details.Add(xView);
                            }
                        }
                    }
                    else
                    {
                        details = view.Views;
                    }

                    try
                    {
                        view.Open(copySession.DBLinkFrom, copySession.DBLinkTo);

                        view.xHandle.RecordClear();

                        PutMinKey(view.xHandle);

                        view.xHandle.Browse(view.Filter, true);
                        // The first failing record stops the command with false; records copied
                        // before it stay written.
                        while (view.xHandle.Fetch() && !copySession.Canceled())
                        {
                            if (!CopyRecord(appl, view, copySession, command, details))
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        ShowErrors(copySession.DBLinkFrom.Session, ex.Message);
                        return false;
                    }
                    finally
                    {
                        try
                        {
                            view.Close();
                        }
                        catch (Exception ex)
                        {
                            ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                        }
                    }
                }
        }

        /// <summary>
        /// Copies each source line of a detail view that matches filter under the current header,
        /// recursing into the line's child views. Each line runs in its own transaction when
        /// transactioned, is matched by key unless the header deletes details first, and is then
        /// updated if changed or inserted if new. A null detail, null or empty fields, an unchecked
        /// option, a failed licence or an inactive application all skip the view with true.
        /// </summary>
        public static bool CopyDetails(CopyApplication appl, CopySession copySession, CopyView header, CopyView detail, List<CopyField> fields, string filter)
        {
            int iErrorCode = 0;
            // Opened lazily on DBLinkFrom only for ARCUSMT or APVENMT lines, reused for every
            // line, and closed and released in finally.
            AccpacView xView = null;

            if (detail == null) return true;
            if (fields == null) return true;
            if (fields.Count < 1) return true;

            // don't really need the option, more for debugging
            if (!OptionCopy(appl, detail.Option)) return true;

            if (!string.IsNullOrEmpty(detail.License) && detail.Handle.Session.LicenseStatus(detail.License, "") != tagLicenseStatus.LICENSE_OK) return true;

            if (!string.IsNullOrEmpty(detail.AppActive))
            {
                if (!IsAppActive(copySession, detail.AppActive)) return true;
            }

            try
            {
                // With DeleteDetails, the target lines under this header are removed first, so
                // every source line below is inserted fresh.
                if (header.DeleteDetails && !DeleteDetails(copySession, detail)) return false;

                detail.xHandle.RecordClear();
                detail.xHandle.Browse(filter, true);
                while (detail.xHandle.Fetch())
                {
                    SetProgressLabel(detail.xHandle, 0,copySession, Properties.Resources.MSG_COPYING);

                    if (copySession.Canceled()) return true;

                    bool written = false;
                    if (detail.Transactioned)
                    {
                        copySession.DBLinkTo.TransactionBegin(out iErrorCode);
                    }


                    if (header.DeleteDetails)
                    {
                        detail.Exists = false;
                    }
                    else
                    {
                        // copy the detail record - the key fields only
                        if (!CopyKey(detail, 0)) return false;

                        detail.Exists = detail.Handle.Read();
                    }

                    List<CopyField> fs;

                    // detail.Name is compared case-sensitively here, unlike the ICBOMD test in
                    // CopyICBOMH.
                    switch (detail.Name)
                    {
                        case "ARCUSMT":
                            // Both names open the same view, and the null test limits it to one
                            // open per call.
                            if (xView == null) copySession.DBLinkFrom.OpenView("MT0100", out xView);
                            break;
                        case "APVENMT":
                            if (xView == null) copySession.DBLinkFrom.OpenView("MT0100", out xView);
                            break;
                    }
                    fs = fields;
                    // IDCONTACT is taken from the target line handle, which at this point holds
                    // the key copied from the source or the record that Read loaded.
                    if (xView != null)
                    {
                        // Lines whose contact is missing from MT0100 are skipped, and the
                        // transaction begun for the line is ended. When the contact has no email,
                        // fields marked Dynamic are left out.
                        xView.Fields["IDCONTACT"].PutWithoutVerification(detail.Handle.Fields["IDCONTACT"].Value);
                        if (!xView.Read())
                        {
                            if (detail.Transactioned) copySession.DBLinkTo.TransactionCommit(out iErrorCode);
                            // Zeroed so that a non-zero commit result is not taken as a failure by
                            // the finally block.
                            iErrorCode = 0;
                            continue;
                        }

                        if (string.IsNullOrEmpty(xView.Fields["EMAIL"].Value.ToString()))
                        {
                            fs = new List<CopyField>();

                            foreach (CopyField field in fields)
                            {
                                if (!field.Dynamic) fs.Add(field);
                            }
                        }
                    }

                    if (!detail.Exists)
                    {
                        // RecordGenerate runs after the contact check, so a skipped line never
                        // creates a target record.
                        detail.Handle.RecordGenerate(false);
                    }


                    if (!CopyFields(appl, detail, copySession, fs))
                        return false;

                    foreach (CopyView xChildView in detail.Views)
                    {
                        if (!CopyDetails(appl, copySession, detail, xChildView, xChildView.Fields, xChildView.Filter))
                            return false;

                        if (!written)
                        {
                            written = detail.Handle.UnpostedRevisions;
                        }
                    }

                    if (detail.Exists)
                    {
                        if (!written)
                        {
                            written = detail.Handle.Dirty;
                        }
                        if (written)
                        {
                            detail.Handle.Update();
                        }
                    }
                    else
                    {
                        detail.Handle.Insert();
                    }

                    if (detail.Transactioned)
                    {
                        copySession.DBLinkTo.TransactionCommit(out iErrorCode);
                        // A level still open after the commit is the header's transaction, which
                        // is not this line's to roll back.
                        iErrorCode = 0;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ShowErrors(detail.Handle.Session, ex.Message);
                return false;
            }
            finally
            {
                // cancel transaction if transactioned, and an error
                if (detail.Transactioned && iErrorCode > 0)
                {
                    try
                    {
                        copySession.DBLinkTo.TransactionRollback(out iErrorCode);
                    }
                    catch (Exception ex)
                    {
                        ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                    }
                }
                // The lazily opened view is closed and its COM reference released once, after all
                // lines are done.
                if (xView != null)
                {
                    xView.Close();
                    if (Marshal.IsComObject(xView)) Marshal.FinalReleaseComObject(xView);
                }
            }
        }

        /// <summary>
        /// Deletes every target record that the view's filter browses, inside one transaction when
        /// transactioned. A cancel returns true at once.
        /// </summary>
        public static bool DeleteDetails(CopySession copySession, CopyView view)
        {
            int iErrorCode = 0;

            try
            {
                if (view.Transactioned)
                {
                    copySession.DBLinkTo.TransactionBegin(out iErrorCode);
                }

                view.Handle.RecordClear();
                // The browse runs on the target handle because these are the records being
                // removed.
                view.Handle.Browse(view.Filter, true);

                while (view.Handle.Fetch())
                {
                    
                    if (copySession.Canceled()) return true;

                    view.Handle.Delete();
                }

                if (view.Transactioned)
                {
                    copySession.DBLinkTo.TransactionCommit(out iErrorCode);
                }

                return true;
            }
            catch (Exception ex)
            {
                ShowErrors(view.Handle.Session, ex.Message);
                return false;
            }
            finally
            {
                // cancel transaction if transactioned, and an error
                if (view.Transactioned && iErrorCode > 0)
                {
                    try
                    {
                        copySession.DBLinkTo.TransactionRollback(out iErrorCode);
                    }
                    catch (Exception ex)
                    {
                        ShowErrors(copySession.DBLinkTo.Session, ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Writes msg, the view description and the values of key iKey to the progress label, then
        /// calls DoEvents so the form repaints and handles pending input during long copies. For
        /// example, "Copying", "Customers" and key values 1200 and 5 give "Copying Customers
        /// 1200-5...".
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void SetProgressLabel(AccpacView handle, int iKey, CopySession copySession, string msg)
        {
            copySession.LabelProgress.Text = msg + " " + handle.Description + " " + DisplayKey(handle, iKey) + "...";
            Application.DoEvents();
        }

        /// <summary>
        /// Joins the values of key iKey's fields with hyphens. Any failure while reading the values
        /// gives an empty string, and the key's COM reference is released in finally. Keys.Item
        /// runs before the try, so an invalid key index throws to the caller.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static String DisplayKey(AccpacView handle, int iKey)
        {
            AccpacViewKey keyView;

            keyView = handle.Keys.Item(iKey);

            try
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < keyView.FieldCount; i++)
                {
                    if (sb.Length > 0) sb.Append("-");
                    sb.Append(keyView[i].Value);
                }
                return sb.ToString();
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
               if (Marshal.IsComObject(keyView)) Marshal.FinalReleaseComObject(keyView);
            }
        }

        /// <summary>
        /// Overload that copies the view's own default field list.
        /// </summary>
        public static bool CopyFields(CopyApplication appl, CopyView view, CopySession copySession)
        {
            return CopyFields(appl, view, copySession, view.Fields);
        }

        /// <summary>
        /// Probes the view for a field by name. A throwing lookup means the field is absent, and
        /// the errors it queued on the session are cleared so a later ShowErrors does not report
        /// them.
        /// </summary>
        private static bool FieldExists(AccpacView view, string name)
        {
            AccpacViewField viewField = null;

            try
            {
                viewField = view.Fields[name];
                return viewField != null;
            }
            catch
            {
                view.Session.Errors.Clear();
                return false;
            }
            finally
            {
                if (viewField != null)
                {
                    if (Marshal.IsComObject(viewField)) Marshal.FinalReleaseComObject(viewField);
                }
            }
        }

        /// <summary>
        /// Opens GL0001 on the target and accepts the account only when it is found, its ACTIVESW
        /// is non-zero and its ACCTTYPE equals "R" exactly. An exception, for example while opening
        /// the view, counts as valid, so the field is copied anyway.
        /// </summary>
        private static bool ValidRetainedEarningsAccount(CopySession copySession, string sAccount)
        {
            AccpacView viewGLAccount = null;
            try
            {
                copySession.DBLinkTo.OpenView("GL0001", out viewGLAccount);
                Object o = sAccount;
                viewGLAccount.Fields["ACCTID"].PutWithoutVerification(ref o);
                if (!viewGLAccount.Read())
                    return false;

                if (Convert.ToInt16(viewGLAccount.Fields["ACTIVESW"].Value) == 0)
                    return false;
                return viewGLAccount.Fields["ACCTTYPE"].Value.ToString().Equals("R");
            }
            catch
            {
                return true;
            }
            finally
            {
                if (viewGLAccount != null)
                {
                    viewGLAccount.Close();
                    if (Marshal.IsComObject(viewGLAccount)) Marshal.FinalReleaseComObject(viewGLAccount);
                }
            }
        }

        /// <summary>
        /// Accepts the code when GL0023 on the target has a record with that ACCTBRKID. Exceptions
        /// count as valid, as in ValidRetainedEarningsAccount.
        /// </summary>
        private static bool ValidStructureCode(CopySession copySession, string sStructureCode)
        {
            AccpacView viewGLStructure = null;
            try
            {
                copySession.DBLinkTo.OpenView("GL0023", out viewGLStructure);
                
                Object o = sStructureCode;
                viewGLStructure.Fields["ACCTBRKID"].PutWithoutVerification(ref o);
                return viewGLStructure.Read();
            }
            catch
            {
                return true;
            }
            finally
            {
                if (viewGLStructure != null)
                {
                    viewGLStructure.Close();
                    if (Marshal.IsComObject(viewGLStructure)) Marshal.FinalReleaseComObject(viewGLStructure);
                }
            }
        }

        /// <summary>
        /// Copies each listed field from source to target through CopyField, in list order. It
        /// skips fields absent from either handle, fields the target marks disabled, non-editable
        /// fields, fields whose option is unchecked or whose licence fails, and fields refused by
        /// the per-ROTOID checks. It returns false as soon as CopyField fails or an exception is
        /// shown.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public static bool CopyFields(CopyApplication appl, CopyView view, CopySession copySession, List<CopyField> fields)
        {
            AccpacViewField viewField = null;

            try
            {

                foreach (CopyField field in fields)
                {
                    if (!FieldExists(view.Handle,field.Name)) continue;
                    if (!FieldExists(view.xHandle, field.Name)) continue;

                    // The field of the pass before is released here, the last one in finally.
                    if (viewField != null && Marshal.IsComObject(viewField)) Marshal.FinalReleaseComObject(viewField);
                    viewField = view.Handle.Fields[field.Name];
                    if ((viewField.Attributes & tagFieldAttributeEnum.FLD_ENABLED) == 0) continue;

                    // A non-editable field is skipped unless the view is CP0007 or UP0007 and the
                    // field is CATEGORY. Because && binds tighter than ||, the two ROTOID tests
                    // pair with each other and the name test stands alone.
                    if ((viewField.Attributes & tagFieldAttributeEnum.FLD_EDITABLE) == 0
                        && (view.ROTOID.ToUpper() != "CP0007" && view.ROTOID.ToUpper() != "UP0007" || !field.Name.Equals("CATEGORY",StringComparison.InvariantCultureIgnoreCase)))
                        // oh yes there are some non-updatable fields that can be copied
                        continue;

                    if (!OptionCopy(appl, field.Option)) continue;

                    if (string.IsNullOrEmpty(field.License) || copySession.DBLinkTo.Session.LicenseStatus(field.License, "") == tagLicenseStatus.LICENSE_OK)
                    {
                        bool action = true;

                        switch (view.ROTOID.ToUpper())
                        {
                            case "UP0007":  //Deduction/Benefit - does not handle dynamic lookups
                                if (field.Name.Equals("WHMETHTTW", StringComparison.InvariantCultureIgnoreCase))
                                    action = FieldPresentationValid(view, field);
                                break;
                            case "GL0005":  //Account Groups - Only copies if Retained Earnings account code has a value
                                                // A blank REACCT leaves action true, so the blank
                                                // value is copied; a set account must pass
                                                // ValidRetainedEarningsAccount. The break leaves the
                                                // switch.
                                                if (field.Name.Equals("REACCT", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    string account = view.xHandle.Fields[field.Name].Value.ToString();
                                                    if (string.IsNullOrWhiteSpace(account))
                                                        break;
                                                    action = ValidRetainedEarningsAccount(copySession, account);
                                                }
                                                // A blank ABRKDFLT is copied; a set one must exist
                                                // as a structure code in the target.
                                                if(field.Name.Equals("ABRKDFLT", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    string structureCode = view.xHandle.Fields[field.Name].Value.ToString();
                                                    if (string.IsNullOrWhiteSpace(structureCode))
                                                    {
                                                        action = true;
                                                        break;
                                                    }
                                                    action = ValidStructureCode(copySession, structureCode);
                                                }
                                                break;
                            default:
                                // On views that have OPTFIELD, SWSET and SWREQUIRED fields, DEFVAL
                                // is copied only when the source SWSET is non-zero. The name test
                                // is case-sensitive here.
                                if (field.Name.Equals("DEFVAL") && FieldExists(view.Handle, "OPTFIELD") && FieldExists(view.Handle, "SWSET") && FieldExists(view.Handle, "SWREQUIRED"))
                                {
                                    action = Convert.ToInt16(view.xHandle.Fields["SWSET"].Value) != 0;
                                }
                                break;
                        }

                        if (action)
                        {
                            if (!CopyField(view, field)) return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ShowErrors(view.Handle.Session, ex.Message);

                return false;
            }
            finally
            {
                if (viewField != null)
                {
                    if (Marshal.IsComObject(viewField)) Marshal.FinalReleaseComObject(viewField);
                }
            }
        }

        /// <summary>
        /// Copies each field of key iKey from source to target through CopyField directly,
        /// bypassing the enabled, editable, option and licence checks in CopyFields, so every key
        /// field is set. Exceptions are shown with DisplayException and give false, and the key
        /// object is released in finally.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public static bool CopyKey(CopyView view, int iKey)
        {
            AccpacViewKey viewKey = null;

            try
            {
                viewKey = view.Handle.Keys.Item(iKey);
                for (int i = 0; i < viewKey.FieldCount; i++)
                {
                    if (!CopyField(view, new CopyField(viewKey[i].Name, false) )) return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                DisplayException(ex);
                return false;
            }
            finally
            {
                if (viewKey != null)
                {
                    if (Marshal.IsComObject(viewKey)) Marshal.FinalReleaseComObject(viewKey);
                }
            }
        }

        /// <summary>
        /// Builds a handle array in composite-name order. The slot whose trimmed name equals
        /// header.ViewID gets header, and each later slot gets the Handle of the CopyView in views
        /// with that ViewID, or null. Names [X, H, D] with header H give [null, H, D's handle].
        /// When header is not found, no slot is filled and all entries stay null. Null or empty
        /// composite names give null.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public static object Composites(AccpacView view, AccpacView header, List<CopyView> views)
        {
            AccpacViewCompositeNames viewCompositeNames = view.CompositeNames;
            if (viewCompositeNames == null)
                return null;
            if (viewCompositeNames.Count < 1)
                return null;

            object[] oComposites = new object[viewCompositeNames.Count];

            int iViewStart = 0;
            if (header != null)
            {
                for (iViewStart = 0; iViewStart < viewCompositeNames.Count; iViewStart++)
                {
                    if (header.ViewID.Equals(viewCompositeNames.Item(iViewStart).Trim()))
                    {
                        // The post-increment moves the start past the header's slot before break,
                        // so the fill loop begins at the next name.
                        oComposites[iViewStart++] = header;
                        break;
                    }
                }
            }

            for (int iView = iViewStart; iView < viewCompositeNames.Count; iView++)
            {
                oComposites[iView] = null;
                foreach (CopyView existingView in views)
                {
                    string sViewName = viewCompositeNames.Item(iView).Trim();
                    if (existingView.Handle.ViewID.Trim().Equals(sViewName))
                    {
                        oComposites[iView] = existingView.Handle;
                        break;
                    }
                }
            }

            if (Marshal.IsComObject(viewCompositeNames)) Marshal.FinalReleaseComObject(viewCompositeNames);

            return oComposites;
        }

        /// <summary>
        /// Same slot rules as Composites, but later slots get each matching CopyView's xHandle,
        /// while the match is still made on Handle.ViewID.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public static object xComposites(AccpacView view, AccpacView header, List<CopyView> views)
        {
            AccpacViewCompositeNames viewCompositeNames = view.CompositeNames;
            if (viewCompositeNames == null)
                return null;
            if (viewCompositeNames.Count < 1)
                return null;

            object[] oComposites = new object[viewCompositeNames.Count];

            int iViewStart = 0;
            if (header != null)
            {
                for (iViewStart = 0; iViewStart < viewCompositeNames.Count; iViewStart++)
                {
                    if (header.ViewID.Equals(viewCompositeNames.Item(iViewStart).Trim()))
                    {
                        oComposites[iViewStart++] = header;
                        break;
                    }
                }
            }

            for (int iView = iViewStart; iView < viewCompositeNames.Count; iView++)
            {
                oComposites[iView] = null;
                foreach (CopyView existingView in views)
                {
                    string sViewName = viewCompositeNames.Item(iView).Trim();
                    if (existingView.Handle.ViewID.Trim().Equals(sViewName))
                    {
                        oComposites[iView] = existingView.xHandle;
                        break;
                    }
                }
            }

            if (Marshal.IsComObject(viewCompositeNames)) Marshal.FinalReleaseComObject(viewCompositeNames);

            return oComposites;
        }

        /// <summary>
        /// Runs the commands in order and advances both progress bars one step per command,
        /// including commands whose option is unchecked. A failed command or an unknown command
        /// type returns false at once. A cancel breaks out of the loop and still returns true.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool Copy(CopyApplication appl, CopySession copySession)
        {
            copySession.ProgressBarApplication.Minimum = 0;
            copySession.ProgressBarApplication.Maximum = appl.Commands.Count;
            copySession.ProgressBarApplication.Value = copySession.ProgressBarApplication.Minimum;

            foreach (CopyCommand command in appl.Commands)
            {
                if (copySession.Canceled()) break;

                if (OptionCopy(appl, command.Option))
                {
                    switch (command.Command)
                    {
                        case CopyCommand.TagCommand.CopyOptions:
                            if (!CopyOptionsRecord(appl, command, copySession, copySession.LabelProgress
                                ))
                                return false;
                            break;
                        case CopyCommand.TagCommand.CopyRecords:
                            if (!CopyRecords(appl, copySession, command))
                                return false;
                            break;
                        default:
                            DisplayError(string.Format(Properties.Resources.AND_NOT_SUPPORTED, command.Command));
                            return false;
                    }
                }
                copySession.ProgressBarApplication.Value++;
                copySession.ProgressBarOverall.Value++;
            }
            return true;
        }

        /// <summary>
        /// Opens the view, returns whether a Fetch on the target handle finds a record, and closes
        /// the view again.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool HasTransactions(CopyView view, CopySession copySession)
        {
            view.Open(copySession.DBLinkFrom, copySession.DBLinkTo);
            bool exists = view.Handle.Fetch();
            view.Close();
            return exists;
        }

        /// <summary>
        /// An empty option name means the item is always copied. Otherwise the named option must
        /// exist and be Checked, so an unknown name or an indeterminate box skips the item.
        /// </summary>
        private static bool OptionCopy(CopyApplication appl, string name)
        {
            if (string.IsNullOrEmpty(name)) return true;

            ApplicationOption option = appl.GetOption(name);
            return null != option && option.Checked == CheckState.Checked;
        }

        /// <summary>
        /// Scans the target's active applications for one whose PgmID and Selector both equal
        /// activeAppl, ignoring case, and releases each COM item as it goes. GetActiveApp is called
        /// again for the count on every pass and for each item.
        /// </summary>
        private static bool IsAppActive(CopySession copySession, string activeAppl)
        {
            for (int i = 0; i < copySession.DBLinkTo.GetActiveApp().Count; i++)
            {
                AccpacApplication app = copySession.DBLinkTo.GetActiveApp().Item(i);
                if (app.PgmID.Equals(activeAppl, StringComparison.CurrentCultureIgnoreCase)
                    && app.Selector.Equals(activeAppl, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Marshal.IsComObject(app)) Marshal.FinalReleaseComObject(app);
                    return true;
                }
                if (Marshal.IsComObject(app)) Marshal.FinalReleaseComObject(app);
            }
            return false;
        }

        /// <summary>
        /// Shows an information box whose text goes through MapMessage, like the error boxes below.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        public static void DisplayMessage(string message)
        {
            MessageBox.Show(MapMessage(message), Properties.Resources.MSG_TITLE_INFORMATION, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        public static void DisplayError(string error)
        {
            MessageBox.Show(MapMessage(error), Properties.Resources.MSG_TITLE_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Uses the exception's Source as the box caption.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        public static void DisplayException(Exception ex)
        {
            MessageBox.Show(MapMessage(ex.Message), ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Replaces any message containing "protected memory", matched case-insensitively, with the
        /// MSG_PROTECT_THE_INNOCENT resource text; other messages pass through unchanged. A null
        /// message throws.
        /// </summary>
        public static string MapMessage(string sMessage)
        {
            if (!sMessage.ToLowerInvariant().Contains("protected memory".ToLowerInvariant()))
                return sMessage;

            return Properties.Resources.MSG_PROTECT_THE_INNOCENT;
        }

        /// <summary>
        /// Sets all the fields in the particular view key to the minimum possible value.
        ///  This is so that the browse starts at the minimum record.
        ///  Some views appear to lose their "position" after a close/open, so this is the best way around that.
        /// </summary>
        /// <param name="handle"></param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private static void PutMinKey(AccpacView handle)
        {
            // Picks the key that matches the handle's current Order.
            AccpacViewKey key = handle.Keys.Item(handle.Order);
            AccpacViewField field= null;

            for (int i = 0; i < key.FieldCount; i++)
            {
                field = handle.Fields[key[i].Name];
                // A field that cannot be set to its minimum keeps its value, and the remaining key
                // fields are still set.
                try
                {
                    field.SetToMin();
                }
                catch
                {
                    
                }
            }
            if (field != null && Marshal.IsComObject(field)) Marshal.FinalReleaseComObject(field);
        }

        /// <summary>
        /// Doubles each double quote so the text can sit inside a quoted filter literal; a"b
        /// becomes a""b.
        /// </summary>
        private static string EscapeQuotes(string s)
        {
            return s.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Reports whether the source value is one that the target field's presentation list
        /// accepts; fields without a list always pass. INT, BOOL and LONG values are converted to
        /// numbers and compared with each presentation string, CHAR values must match a string
        /// exactly, and other types pass. For example, source 2 against strings "1", "2", "3" on an
        /// INT field matches at the second entry. Errors are shown and give false, so CopyFields
        /// leaves the field uncopied.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public static bool FieldPresentationValid(CopyView view, CopyField field)
        {
            AccpacViewField viewSource = null;
            AccpacViewField viewCopyField = null;

            try
            {
                viewSource = view.xHandle.Fields[field.Name];
                viewCopyField = view.Handle.Fields[field.Name];

                Object oFieldValue = viewSource.Value;

                // special case - use a different field value - used the in Deductions/Benefit, where the WH Method (ARTW5) can be VB/ Formula AP<--VB/Formula, but is
                // VB/Formula AP -->FP-StdUnit,FLat EE,Flat ER,%EE$ER or FMla AP<--Std Unit, Flat EE, Flat ER
                if (!string.IsNullOrEmpty(field.AlternateField))
                {
                    // A blank source value falls back to the AlternateField's source value. The
                    // CHAR case below reads viewSource, which then refers to the alternate field.
                    if (Convert.ToString(oFieldValue).Trim().Equals(string.Empty))
                    {
                        viewSource = view.xHandle.Fields[field.AlternateField];
                        oFieldValue = viewSource.Value;       
                    }
                }

                if (viewCopyField.PresentationType != tagFieldPresentationTypeEnum.FLD_PRESENTS_LIST) return true;

                bool FoundValue = false;

                // The loop stops at the first match. With an empty presentation list, FoundValue
                // stays false and the field is refused.
                for (int i = 0; i < viewCopyField.PresentationStrings.Count && !FoundValue; i++)
                {
                    int a, b;

                    switch (viewCopyField.Type)
                    {
                        case tagFieldTypeEnum.FLD_INT:
                        case tagFieldTypeEnum.FLD_BOOL:
                            a = Convert.ToInt16(oFieldValue);
                            b = Convert.ToInt16(viewCopyField.PresentationStrings[i]);
                            FoundValue = (a == b);
                            break;
                        case tagFieldTypeEnum.FLD_LONG:
                            a = Convert.ToInt32(oFieldValue);
                            b = Convert.ToInt32(viewCopyField.PresentationStrings[i]);
                            FoundValue = (a == b);
                            break;
                        case tagFieldTypeEnum.FLD_CHAR:
                            string sa = Convert.ToString(viewSource.Value);
                            string sb = Convert.ToString(viewCopyField.PresentationStrings[i]);
                            FoundValue = (sa.Equals(sb));
                            break;

                        default:
                            FoundValue = true;
                            break;
                    }
                }
                return FoundValue;
            }
            catch
            {
                ShowErrors(view.Handle.Session, string.Format(Properties.Resources.MSG_CANNOT_COPY_FIELD, view.Name, field.Name));
                return false;
            }
            finally
            {
                if (viewSource != null)
                {
                    if (Marshal.IsComObject(viewSource)) Marshal.FinalReleaseComObject(viewSource);
                }
                if (viewCopyField != null)
                {
                    if (Marshal.IsComObject(viewCopyField)) Marshal.FinalReleaseComObject(viewCopyField);
                }
            }
        }

        /// <summary>
        /// Like DisplayKey, except that date key fields are written with the current culture's
        /// short date pattern instead of their raw value.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static String ViewDisplayKey(AccpacView view, int iKey)
        {
            AccpacViewKey keyView;

            keyView = view.Keys.Item(iKey);

            try
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < keyView.FieldCount; i++)
                {
                    if (sb.Length > 0) sb.Append("-");
                    if (keyView[i].Type == tagFieldTypeEnum.FLD_DATE)
                    {
                        // Any failure while formatting the date lands in the catch, so the whole
                        // key text becomes empty rather than partial.
                        System.DateTime dt = keyView[i].Value;
                        sb.Append(dt.ToString("d"));
                    }
                    else
                    {
                        sb.Append(keyView[i].Value);
                    }
                }
                return sb.ToString();
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                if (Marshal.IsComObject(keyView)) Marshal.FinalReleaseComObject(keyView);
            }
        }
    }
}
