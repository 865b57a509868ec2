using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AccpacCOMAPI;

namespace CopyCompany
{
    /// <summary>
    /// The two host sessions of a copy: the source company is read through DBLinkFrom, the target
    /// company is written through DBLinkTo. It also carries the progress controls and the cancel
    /// flag of the form, so the copy can report progress and see a cancel request.
    /// </summary>
    public class CopySession
    {
        private const string APP_ID = "XY";
        private const string PROGRAM_NAME = "XY1000";
        private const string APP_VERSION = "65A";

        private readonly Func<bool> _canceled;
        private AccpacSession _sessionFrom;
        private AccpacSession _sessionTo;

        public CopySession(ProgressBar progressBarOverall, ProgressBar progressBarApplication, Control labelProgress, Func<bool> canceled)
        {
            this.ProgressBarOverall = progressBarOverall;
            this.ProgressBarApplication = progressBarApplication;
            this.LabelProgress = labelProgress;
            this._canceled = canceled;
        }

        #region Properties

        public AccpacDBLink DBLinkFrom { get; private set; }

        public AccpacDBLink DBLinkTo { get; private set; }

        public Control LabelProgress { get; private set; }

        public ProgressBar ProgressBarOverall { get; private set; }

        public ProgressBar ProgressBarApplication { get; private set; }

        #endregion

        public bool Canceled()
        {
            return this._canceled != null && this._canceled();
        }

        /// <summary>
        /// Opens a session and a read-write company link on each company. On a failure the host's
        /// errors are shown, whatever was opened is closed again and false is returned.
        /// </summary>
        public bool Login(string fromOrgId, string toOrgId, string userId, string password)
        {
            this.Logout();

            AccpacSession session = null;
            try
            {
                session = this._sessionFrom = new AccpacSession();
                this.DBLinkFrom = Open(session, fromOrgId, userId, password);

                session = this._sessionTo = new AccpacSession();
                this.DBLinkTo = Open(session, toOrgId, userId, password);

                return true;
            }
            catch (Exception ex)
            {
                if (session != null) ViewHelper.ShowErrors(session, string.Format(Properties.Resources.MSG_CONNECT_FAILED, ex.Message));
                else ViewHelper.DisplayError(string.Format(Properties.Resources.MSG_CONNECT_FAILED, ex.Message));
                this.Logout();
                return false;
            }
        }

        private static AccpacDBLink Open(AccpacSession session, string orgId, string userId, string password)
        {
            session.Init("", APP_ID, PROGRAM_NAME, APP_VERSION);
            session.Open(userId, password, orgId, DateTime.Today, 0, "");
            return session.OpenDBLink(tagDBLinkTypeEnum.DBLINK_COMPANY, tagDBLinkFlagsEnum.DBLINK_FLG_READWRITE);
        }

        /// <summary>
        /// Closes both links and sessions. Everything closed is forgotten, so a second call does
        /// nothing.
        /// </summary>
        public void Logout()
        {
            this.DBLinkFrom = CloseLink(this.DBLinkFrom);
            this.DBLinkTo = CloseLink(this.DBLinkTo);
            this._sessionFrom = CloseSession(this._sessionFrom);
            this._sessionTo = CloseSession(this._sessionTo);
        }

        /// <summary>
        /// Makes the target session see what was just written, e.g. company options that the
        /// host reads once per link: the target link is closed and opened again.
        /// </summary>
        public void FlushSessionTo()
        {
            if (this._sessionTo == null || this.DBLinkTo == null) return;

            this.DBLinkTo = CloseLink(this.DBLinkTo);
            this.DBLinkTo = this._sessionTo.OpenDBLink(tagDBLinkTypeEnum.DBLINK_COMPANY, tagDBLinkFlagsEnum.DBLINK_FLG_READWRITE);
        }

        public void ClearErrors()
        {
            if (this._sessionFrom != null) this._sessionFrom.Errors.Clear();
            if (this._sessionTo != null) this._sessionTo.Errors.Clear();
        }

        private static AccpacDBLink CloseLink(AccpacDBLink dbLink)
        {
            if (dbLink == null) return null;

            try
            {
                dbLink.Close();
                if (Marshal.IsComObject(dbLink)) Marshal.FinalReleaseComObject(dbLink);
            }
            catch (Exception)
            {
                // the link is dropped whatever happens
            }
            return null;
        }

        private static AccpacSession CloseSession(AccpacSession session)
        {
            if (session == null) return null;

            try
            {
                session.Close();
                if (Marshal.IsComObject(session)) Marshal.FinalReleaseComObject(session);
            }
            catch (Exception)
            {
                // the session is dropped whatever happens
            }
            return null;
        }
    }
}
