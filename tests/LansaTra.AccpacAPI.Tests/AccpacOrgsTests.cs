/*
 * Exercises AccpacOrgs in two ways. The static GetOrgs returns a dictionary of organisations keyed
 * by ID. An instance must be opened, is positioned with Get, GetGE and GetNext, is changed with
 * Insert, Update and Delete, and is closed in a finally block. Each instance call returns a code,
 * 0 for success, and a read fills its ref parameter. Records are compared field by field,
 * including server names that come from a DSN when none is stored.
 */
using System.Collections.Generic;
using Xunit;

namespace LansaTra.AccpacAPI.Tests
{
    /// <summary>
    /// Reads and writes the organisation file of the working stand-in host. Writes touch only a
    /// temporary organisation that sorts after the sample ones and is deleted again.
    /// </summary>
    public class AccpacOrgsTests
    {
        /// <summary>
        /// GetGE("ZZ") lands on this organisation, and GetNext after it reaches end of file.
        /// </summary>
        private const string TEMP_ORG = "ZZTMP1";

        [Fact]
        public void GetOrgsReturnsOnlySqlServerOrganisationsInBothDatabaseForms()
        {
            Dictionary<string, AccpacOrg> orgs = AccpacOrgs.GetOrgs();
            Assert.NotNull(orgs);
            Assert.False(orgs.ContainsKey("PVSLTD"));
            // ORALTD, of another driver, cannot be read as an organisation: it is passed over and
            // the organisations after it are still there.
            Assert.False(orgs.ContainsKey("ORALTD"));
            Assert.Contains("DUPLTD", orgs.Keys);

            AccpacOrg system = orgs["SAMSYS"];
            // The system organisation is returned as well, with OrgType System.
            Assert.Equal(AccpacOrgType.System, system.OrgType);

            // "SQLSRV01..SAMLTD"
            AccpacOrg sample = orgs["SAMLTD"];
            Assert.Equal(AccpacOrgType.Company, sample.OrgType);
            Assert.Equal("Sample Company Ltd.", sample.Description);
            Assert.Equal("SAMSYS", sample.SystemOrgID);
            Assert.Equal("SQLSRV01", sample.ServerName);
            // DSN stays empty when the server is named directly.
            Assert.Equal("", sample.DSN);
            Assert.Equal("SAMLTD", sample.DatabaseName);

            // ".A4WDSN.TGTLTD": the server comes from the system DSN.
            AccpacOrg target = orgs["TGTLTD"];
            Assert.Equal("A4WDSN", target.DSN);
            // The server name is found through the DSN rather than stored.
            Assert.Equal("DSNSRV01", target.ServerName);
            Assert.Equal("TGTLTD", target.DatabaseName);
        }

        [Fact]
        public void InsertGetUpdateDeleteRoundTrip()
        {
            AccpacOrgs accpacOrgs = new AccpacOrgs();
            // Open must succeed before the other calls, and Close in finally runs even when an
            // assertion fails.
            Assert.Equal(0, accpacOrgs.Open());
            try
            {
                byte[] password = new byte[64];
                // Bytes are set at both ends so that the round trip shows all 64 bytes are kept.
                password[0] = 0xA5;
                password[63] = 0x01;
                AccpacOrg org = new AccpacOrg
                {
                    OrgID = TEMP_ORG, Description = "Société temporaire", OrgType = AccpacOrgType.Company,
                    SystemOrgID = "SAMSYS", DriverID = AccpacOrgs.ORG_DRIVERID_SQLS, ServerName = "", DSN = "A4WDSN",
                    DatabaseName = "ZZDB", SecLevel = AccpacOrgs.ORG_SECLVL_DB, SignonID = "sa", SignonPW = password,
                    IsSecurityEnabled = true, Status = AccpacOrgs.ORG_STATUS_INACTIVE
                };
                Assert.Equal(0, accpacOrgs.Insert(org));
                // Inserting the same ID again returns DUPLICATE_KEY.
                Assert.Equal(Ecodes.DUPLICATE_KEY, accpacOrgs.Insert(org));

                AccpacOrg read = null;
                // Get fills read through ref; it starts as null.
                Assert.Equal(0, accpacOrgs.Get(TEMP_ORG, ref read));
                // The accented description survives the round trip.
                Assert.Equal("Société temporaire", read.Description);
                // Inserted with an empty server name, the record reads back with the server the
                // DSN gives.
                Assert.Equal("DSNSRV01", read.ServerName);
                Assert.Equal("ZZDB", read.DatabaseName);
                Assert.Equal("sa", read.SignonID);
                Assert.Equal(password, read.SignonPW);
                Assert.True(read.IsSecurityEnabled);
                Assert.Equal(AccpacOrgs.ORG_SECLVL_DB, read.SecLevel);
                Assert.Equal(AccpacOrgs.ORG_STATUS_INACTIVE, read.Status);

                read.Description = "Temporary Org";
                read.DSN = "";
                read.ServerName = "SQLSRV02";
                // Swaps the DSN for a directly named server; GetGE below checks the change.
                Assert.Equal(0, accpacOrgs.Update(read));

                // GetGE positions on the first key at or after "ZZ"; GetNext runs off the end.
                AccpacOrg next = null;
                Assert.Equal(0, accpacOrgs.GetGE("ZZ", ref next));
                Assert.Equal(TEMP_ORG, next.OrgID);
                Assert.Equal("Temporary Org", next.Description);
                Assert.Equal("SQLSRV02", next.ServerName);
                // End of file, because nothing follows TEMP_ORG.
                Assert.Equal(Ecodes.EOF, accpacOrgs.GetNext(ref next));

                Assert.Equal(0, accpacOrgs.Delete(read));
                // Any non-zero code counts as not found.
                Assert.NotEqual(0, accpacOrgs.Get(TEMP_ORG, ref read));
            }
            finally
            {
                AccpacOrg leftover = null;
                // Cleanup for a run that failed before its Delete; a passing run finds nothing
                // here.
                if (accpacOrgs.Get(TEMP_ORG, ref leftover) == 0)
                {
                    accpacOrgs.Delete(leftover);
                }
                accpacOrgs.Close();
            }
        }

        [Fact]
        public void GetNextFollowsKeyOrder()
        {
            AccpacOrgs accpacOrgs = new AccpacOrgs();
            Assert.Equal(0, accpacOrgs.Open());
            try
            {
                AccpacOrg org = null;
                // GetGE("SAM") lands on the first key at or after "SAM", which is SAMLTD; GetNext
                // then gives SAMSYS and TGTLTD in key order.
                Assert.Equal(0, accpacOrgs.GetGE("SAM", ref org));
                Assert.Equal("SAMLTD", org.OrgID);
                Assert.Equal(0, accpacOrgs.GetNext(ref org));
                Assert.Equal("SAMSYS", org.OrgID);
                Assert.Equal(0, accpacOrgs.GetNext(ref org));
                Assert.Equal("TGTLTD", org.OrgID);
            }
            finally
            {
                accpacOrgs.Close();
            }
        }

        [Fact]
        public void ServerTypeNamesTheDriver()
        {
            Assert.Equal("Pervasive.SQL", new AccpacOrg { DriverID = AccpacOrgs.ORG_DRIVERID_PSQL }.ServerType);
            Assert.Equal("Microsoft SQL Server", new AccpacOrg { DriverID = AccpacOrgs.ORG_DRIVERID_SQLS }.ServerType);
            // A driver ID outside the two named constants, here 5, gives "Unknown".
            Assert.Equal("Unknown", new AccpacOrg { DriverID = 5 }.ServerType);
        }
    }
}
