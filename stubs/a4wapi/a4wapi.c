/*
 * Stand-in for the accounting host's native API, a4wapi.dll.
 *
 * Built with gcc into an ELF shared object named a4wapi.dll that Mono loads for the library's
 * [DllImport("a4wapi.dll")] calls. It keeps the host's data in plain files of its own:
 *
 *   <SharedData>/SITE/sitecnfg.txt   site configuration, "Key=Value" lines:
 *                                    OrgID, ClientID, ClientName, OptIn (0/1), DealerName,
 *                                    ConsultantName, ClientContact.
 *   <SharedData>/SITE/orgs.txt       organisations, one a line, fields split by '|':
 *                                    ID|Description|Type|SystemOrgID|DriverID|Database|
 *                                    SecLevel|SignonID|PasswordHex|SecEnabled|Status
 *                                    Type 0 system, 1 company, 2 combined; DriverID 0 Pervasive,
 *                                    2 SQL Server. Lines starting with '#' are comments.
 *   ISAM files                       first line "A4WISAM <reclen> <keyoffset> <keylength>",
 *                                    then fixed-length binary records; key 0 is the one key.
 *
 * The SITE folder comes from sitecnfgOpen, which the library always calls first, and the org
 * calls use the folder it left. Return codes follow the library: 0 success, 1 open error,
 * 6 end of file, 8 bad data, 13 bad handle, 14 bad file, 15 bad path, 32 buffer too small,
 * 50 duplicate key, 51 not found; ISAM: 23 file not found, 28 key not found, 29 end.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

#define E_SUCCESS       0
#define E_OPEN          1
#define E_EOF           6
#define E_BAD_DATA      8
#define E_BAD_HANDLE   13
#define E_BAD_FILE     14
#define E_BAD_PATH     15
#define E_BUFFER_SIZE  32
#define E_NO_HANDLES   34
#define E_DUPLICATE    50
#define E_NOT_FOUND    51

#define ISAM_FILENOTFOUND 23
#define ISAM_NOTFOUND     28
#define ISAM_EOF          29

#define SIZEOF_ORGID        6
#define SIZEOF_ORGDESC     60
#define SIZEOF_DB         260
#define SIZEOF_DBUSER     128
#define SIZEOF_DBPWD       64

#define MAX_PATH_LEN     4096
#define MAX_FILE_LEN     (MAX_PATH_LEN + 32)
#define MAX_HANDLES        64

#pragma pack(push, 1)
/* The site configuration record, 256 bytes (AccpacConfig.SITECNFGREC). */
typedef struct {
    char     bOrgID[6];
    char     bClientID[60];
    char     bClientName[60];
    uint16_t wOptIn;
    uint8_t  bDateToCallHome[5];
    uint16_t wCallHomeFailures;
    uint8_t  bLastCallHome[5];
    char     bDealerName[35];
    char     bConsultantName[35];
    char     bClientContact[35];
    uint8_t  bFiller[11];
} SITECNFGREC;

/* The organisation record, 536 bytes (AccpacOrgs.OrgStruct). */
typedef struct {
    uint16_t wSizeOrg;
    char     bOrgID[SIZEOF_ORGID];
    char     bDesc[SIZEOF_ORGDESC];
    uint16_t wOrgType;
    char     bSystemOrgID[SIZEOF_ORGID];
    uint16_t wDriverID;
    char     bDatabase[SIZEOF_DB];
    uint16_t wSecLevel;
    char     bSignonID[SIZEOF_DBUSER];
    uint8_t  bSignonPW[SIZEOF_DBPWD];
    uint16_t fSecEnabled;
    uint16_t wStatus;
} ORGREC;
#pragma pack(pop)

_Static_assert(sizeof(SITECNFGREC) == 256, "SITECNFGREC must be 256 bytes");
_Static_assert(sizeof(ORGREC) == 536, "ORGREC must be 536 bytes");

/* ---------------------------------------------------------------- helpers */

static char g_sitePath[MAX_PATH_LEN];

/* Copies a path, turning Windows separators into '/' and dropping a trailing separator. */
static void normalize_path(char *dst, size_t size, const char *src)
{
    size_t n;
    snprintf(dst, size, "%s", src);
    for (n = 0; dst[n]; n++) {
        if (dst[n] == '\\') dst[n] = '/';
    }
    while (n > 1 && dst[n - 1] == '/') dst[--n] = '\0';
}

static void site_file(char *dst, size_t size, const char *name)
{
    snprintf(dst, size, "%s/%s", g_sitePath, name);
}

static void chomp(char *s)
{
    size_t n = strlen(s);
    while (n > 0 && (s[n - 1] == '\n' || s[n - 1] == '\r')) s[--n] = '\0';
}

/* Text into a fixed field padded with pad; a nul pad keeps the last byte for the terminator. */
static void put_field(char *field, size_t size, const char *text, char pad)
{
    size_t n = strlen(text);
    size_t max = (pad == '\0') ? size - 1 : size;
    if (n > max) n = max;
    memset(field, pad, size);
    memcpy(field, text, n);
}

/* A fixed field into text, without trailing blanks and nuls. */
static void get_field(char *text, const char *field, size_t size)
{
    size_t n = 0;
    while (n < size && field[n] != '\0') n++;
    while (n > 0 && field[n - 1] == ' ') n--;
    memcpy(text, field, n);
    text[n] = '\0';
}

/* ---------------------------------------------------------------- site configuration */

static SITECNFGREC *g_siteHandles[MAX_HANDLES];

EXPORT int sitecnfgOpen(int *handle, const char *sharedDataDirectory)
{
    char base[MAX_PATH_LEN - 8], file[MAX_FILE_LEN], line[1024];
    SITECNFGREC *rec;
    FILE *f;
    int slot;

    if (handle == NULL || sharedDataDirectory == NULL || sharedDataDirectory[0] == '\0') return E_BAD_PATH;
    normalize_path(base, sizeof base, sharedDataDirectory);
    snprintf(g_sitePath, sizeof g_sitePath, "%s/SITE", base);

    for (slot = 0; slot < MAX_HANDLES && g_siteHandles[slot] != NULL; slot++) {
    }
    if (slot == MAX_HANDLES) return E_NO_HANDLES;

    site_file(file, sizeof file, "sitecnfg.txt");
    f = fopen(file, "r");
    if (f == NULL) return E_OPEN;

    rec = calloc(1, sizeof *rec);
    if (rec == NULL) {
        fclose(f);
        return E_OPEN;
    }
    memset(rec->bOrgID, ' ', sizeof rec->bOrgID);
    while (fgets(line, sizeof line, f) != NULL) {
        char *eq, *value;
        chomp(line);
        if (line[0] == '#' || line[0] == ';') continue;
        eq = strchr(line, '=');
        if (eq == NULL) continue;
        *eq = '\0';
        value = eq + 1;
        if (strcmp(line, "OrgID") == 0) put_field(rec->bOrgID, sizeof rec->bOrgID, value, ' ');
        else if (strcmp(line, "ClientID") == 0) put_field(rec->bClientID, sizeof rec->bClientID, value, '\0');
        else if (strcmp(line, "ClientName") == 0) put_field(rec->bClientName, sizeof rec->bClientName, value, '\0');
        else if (strcmp(line, "OptIn") == 0) rec->wOptIn = (uint16_t)atoi(value);
        else if (strcmp(line, "DealerName") == 0) put_field(rec->bDealerName, sizeof rec->bDealerName, value, '\0');
        else if (strcmp(line, "ConsultantName") == 0) put_field(rec->bConsultantName, sizeof rec->bConsultantName, value, '\0');
        else if (strcmp(line, "ClientContact") == 0) put_field(rec->bClientContact, sizeof rec->bClientContact, value, '\0');
    }
    fclose(f);

    g_siteHandles[slot] = rec;
    *handle = slot + 1;
    return E_SUCCESS;
}

EXPORT int sitecnfgGet(int handle, SITECNFGREC *rec, int recsize)
{
    if (handle < 1 || handle > MAX_HANDLES || g_siteHandles[handle - 1] == NULL) return E_BAD_HANDLE;
    if (rec == NULL || recsize < (int)sizeof(SITECNFGREC)) return E_BUFFER_SIZE;
    memcpy(rec, g_siteHandles[handle - 1], sizeof(SITECNFGREC));
    return E_SUCCESS;
}

EXPORT int sitecnfgClose(int handle)
{
    if (handle < 1 || handle > MAX_HANDLES || g_siteHandles[handle - 1] == NULL) return E_BAD_HANDLE;
    free(g_siteHandles[handle - 1]);
    g_siteHandles[handle - 1] = NULL;
    return E_SUCCESS;
}

/* ---------------------------------------------------------------- organisations */

/* A handle keeps the key of the last record read, so GetNext goes on from there even when
   another handle or process changed the file in between. */
typedef struct {
    char key[SIZEOF_ORGID];
    int  positioned;
} ORGHANDLE;

typedef struct {
    ORGREC *recs;
    int     count;
} ORGLIST;

static int org_compare(const void *a, const void *b)
{
    return memcmp(((const ORGREC *)a)->bOrgID, ((const ORGREC *)b)->bOrgID, SIZEOF_ORGID);
}

static int hex_value(int c)
{
    if (c >= '0' && c <= '9') return c - '0';
    c = toupper(c);
    if (c >= 'A' && c <= 'F') return c - 'A' + 10;
    return -1;
}

/* Splits one line of the org file into a record; 0 when the line is malformed. */
static int org_parse(char *line, ORGREC *rec)
{
    char *fields[11];
    int n = 0, i;
    char *p = line;

    fields[n++] = p;
    while ((p = strchr(p, '|')) != NULL) {
        if (n == 11) return 0;
        *p++ = '\0';
        fields[n++] = p;
    }
    if (n != 11) return 0;

    memset(rec, 0, sizeof *rec);
    rec->wSizeOrg = sizeof(ORGREC);
    put_field(rec->bOrgID, SIZEOF_ORGID, fields[0], ' ');
    put_field(rec->bDesc, SIZEOF_ORGDESC, fields[1], ' ');
    rec->wOrgType = (uint16_t)atoi(fields[2]);
    put_field(rec->bSystemOrgID, SIZEOF_ORGID, fields[3], ' ');
    rec->wDriverID = (uint16_t)atoi(fields[4]);
    put_field(rec->bDatabase, SIZEOF_DB, fields[5], '\0');
    rec->wSecLevel = (uint16_t)atoi(fields[6]);
    put_field(rec->bSignonID, SIZEOF_DBUSER, fields[7], ' ');
    for (i = 0; i < SIZEOF_DBPWD && fields[8][2 * i] && fields[8][2 * i + 1]; i++) {
        int hi = hex_value(fields[8][2 * i]), lo = hex_value(fields[8][2 * i + 1]);
        if (hi < 0 || lo < 0) return 0;
        rec->bSignonPW[i] = (uint8_t)(hi << 4 | lo);
    }
    rec->fSecEnabled = (uint16_t)atoi(fields[9]);
    rec->wStatus = (uint16_t)atoi(fields[10]);
    return 1;
}

static int org_load(ORGLIST *list)
{
    char file[MAX_FILE_LEN], line[2048];
    FILE *f;

    list->recs = NULL;
    list->count = 0;
    if (g_sitePath[0] == '\0') return E_BAD_PATH;
    site_file(file, sizeof file, "orgs.txt");
    f = fopen(file, "r");
    if (f == NULL) return E_OPEN;
    while (fgets(line, sizeof line, f) != NULL) {
        ORGREC *grown;
        chomp(line);
        if (line[0] == '\0' || line[0] == '#') continue;
        grown = realloc(list->recs, (list->count + 1) * sizeof(ORGREC));
        if (grown == NULL || !org_parse(line, &grown[list->count])) {
            list->recs = grown ? grown : list->recs;
            fclose(f);
            return E_BAD_FILE;
        }
        list->recs = grown;
        list->count++;
    }
    fclose(f);
    qsort(list->recs, list->count, sizeof(ORGREC), org_compare);
    return E_SUCCESS;
}

static int org_save(const ORGLIST *list)
{
    char file[MAX_FILE_LEN], temp[MAX_FILE_LEN + 8];
    char id[SIZEOF_ORGID + 1], desc[SIZEOF_ORGDESC + 1], sysid[SIZEOF_ORGID + 1];
    char db[SIZEOF_DB + 1], user[SIZEOF_DBUSER + 1], pw[2 * SIZEOF_DBPWD + 1];
    FILE *f;
    int i, j, last;

    site_file(file, sizeof file, "orgs.txt");
    snprintf(temp, sizeof temp, "%s.tmp", file);
    f = fopen(temp, "w");
    if (f == NULL) return E_OPEN;
    fputs("# Stand-in for the host's list of organisations, kept by stubs/a4wapi (org* calls).\n", f);
    fputs("# Organisations: ID|Description|Type|SystemOrgID|DriverID|Database|SecLevel|SignonID|PasswordHex|SecEnabled|Status\n", f);
    fputs("# Type 0 system, 1 company, 2 combined. DriverID 0 Pervasive.SQL, 2 SQL Server.\n", f);
    for (i = 0; i < list->count; i++) {
        const ORGREC *r = &list->recs[i];
        get_field(id, r->bOrgID, SIZEOF_ORGID);
        get_field(desc, r->bDesc, SIZEOF_ORGDESC);
        get_field(sysid, r->bSystemOrgID, SIZEOF_ORGID);
        get_field(db, r->bDatabase, SIZEOF_DB);
        get_field(user, r->bSignonID, SIZEOF_DBUSER);
        for (last = SIZEOF_DBPWD; last > 0 && r->bSignonPW[last - 1] == 0; last--) {
        }
        for (j = 0; j < last; j++) sprintf(pw + 2 * j, "%02X", r->bSignonPW[j]);
        pw[2 * last] = '\0';
        fprintf(f, "%s|%s|%u|%s|%u|%s|%u|%s|%s|%u|%u\n", id, desc, r->wOrgType, sysid, r->wDriverID,
                db, r->wSecLevel, user, pw, r->fSecEnabled, r->wStatus);
    }
    if (fclose(f) != 0 || rename(temp, file) != 0) {
        remove(temp);
        return E_OPEN;
    }
    return E_SUCCESS;
}

/* A record that the text file cannot carry: blank key, or a separator or line break inside. */
static int org_valid(const ORGREC *org)
{
    const char *fields[] = { org->bOrgID, org->bDesc, org->bSystemOrgID, org->bDatabase, org->bSignonID };
    const size_t sizes[] = { SIZEOF_ORGID, SIZEOF_ORGDESC, SIZEOF_ORGID, SIZEOF_DB, SIZEOF_DBUSER };
    size_t i, j;
    char id[SIZEOF_ORGID + 1];

    get_field(id, org->bOrgID, SIZEOF_ORGID);
    if (id[0] == '\0') return 0;
    for (i = 0; i < sizeof sizes / sizeof sizes[0]; i++) {
        for (j = 0; j < sizes[i] && fields[i][j] != '\0'; j++) {
            if (fields[i][j] == '|' || fields[i][j] == '\n' || fields[i][j] == '\r') return 0;
        }
    }
    return 1;
}

static int org_find(const ORGLIST *list, const char *key)
{
    int i;
    for (i = 0; i < list->count; i++) {
        if (memcmp(list->recs[i].bOrgID, key, SIZEOF_ORGID) == 0) return i;
    }
    return -1;
}

static int org_check(ORGHANDLE *h, ORGREC *org)
{
    if (h == NULL) return E_BAD_HANDLE;
    if (org == NULL || org->wSizeOrg < sizeof(ORGREC)) return E_BUFFER_SIZE;
    return E_SUCCESS;
}

/* Reads the first record whose key is above (strict) or at least key into org. */
static int org_read_from(ORGHANDLE *h, ORGREC *org, const char *key, int strict, int notFound)
{
    ORGLIST list;
    int rc = org_load(&list), i;

    if (rc == E_SUCCESS) {
        rc = notFound;
        for (i = 0; i < list.count; i++) {
            int c = memcmp(list.recs[i].bOrgID, key, SIZEOF_ORGID);
            if (c > 0 || (c == 0 && !strict)) {
                *org = list.recs[i];
                memcpy(h->key, org->bOrgID, SIZEOF_ORGID);
                h->positioned = 1;
                rc = E_SUCCESS;
                break;
            }
        }
    }
    free(list.recs);
    return rc;
}

EXPORT int orgOpen(int reserved, ORGHANDLE **handle)
{
    ORGLIST list;
    int rc;

    (void)reserved;
    if (handle == NULL) return E_BAD_HANDLE;
    *handle = NULL;
    rc = org_load(&list);
    free(list.recs);
    if (rc != E_SUCCESS) return rc;
    *handle = calloc(1, sizeof(ORGHANDLE));
    return (*handle == NULL) ? E_NO_HANDLES : E_SUCCESS;
}

EXPORT int orgClose(ORGHANDLE *handle)
{
    if (handle == NULL) return E_BAD_HANDLE;
    free(handle);
    return E_SUCCESS;
}

EXPORT int orgGet(ORGHANDLE *handle, ORGREC *org)
{
    ORGLIST list;
    int rc = org_check(handle, org), i;

    if (rc != E_SUCCESS) return rc;
    rc = org_load(&list);
    if (rc == E_SUCCESS) {
        i = org_find(&list, org->bOrgID);
        if (i < 0) {
            rc = E_NOT_FOUND;
        } else {
            *org = list.recs[i];
            memcpy(handle->key, org->bOrgID, SIZEOF_ORGID);
            handle->positioned = 1;
        }
    }
    free(list.recs);
    return rc;
}

EXPORT int orgGetGE(ORGHANDLE *handle, ORGREC *org)
{
    char key[SIZEOF_ORGID];
    int rc = org_check(handle, org);

    if (rc != E_SUCCESS) return rc;
    memcpy(key, org->bOrgID, SIZEOF_ORGID);
    return org_read_from(handle, org, key, 0, E_EOF);
}

EXPORT int orgGetNext(ORGHANDLE *handle, ORGREC *org)
{
    char key[SIZEOF_ORGID];
    int rc = org_check(handle, org);

    if (rc != E_SUCCESS) return rc;
    if (!handle->positioned) {
        /* Nothing read yet: start at the first record. */
        memset(key, 0, SIZEOF_ORGID);
        return org_read_from(handle, org, key, 0, E_EOF);
    }
    memcpy(key, handle->key, SIZEOF_ORGID);
    return org_read_from(handle, org, key, 1, E_EOF);
}

EXPORT int orgInsert(ORGHANDLE *handle, ORGREC *org)
{
    ORGLIST list;
    ORGREC *grown;
    int rc = org_check(handle, org);

    if (rc != E_SUCCESS) return rc;
    if (!org_valid(org)) return E_BAD_DATA;
    rc = org_load(&list);
    if (rc == E_SUCCESS) {
        if (org_find(&list, org->bOrgID) >= 0) {
            rc = E_DUPLICATE;
        } else if ((grown = realloc(list.recs, (list.count + 1) * sizeof(ORGREC))) == NULL) {
            rc = E_OPEN;
        } else {
            list.recs = grown;
            list.recs[list.count++] = *org;
            qsort(list.recs, list.count, sizeof(ORGREC), org_compare);
            rc = org_save(&list);
        }
    }
    free(list.recs);
    return rc;
}

EXPORT int orgUpdate(ORGHANDLE *handle, ORGREC *org)
{
    ORGLIST list;
    int rc = org_check(handle, org), i;

    if (rc != E_SUCCESS) return rc;
    if (!org_valid(org)) return E_BAD_DATA;
    rc = org_load(&list);
    if (rc == E_SUCCESS) {
        i = org_find(&list, org->bOrgID);
        if (i < 0) {
            rc = E_NOT_FOUND;
        } else {
            list.recs[i] = *org;
            rc = org_save(&list);
        }
    }
    free(list.recs);
    return rc;
}

EXPORT int orgDelete(ORGHANDLE *handle, ORGREC *org)
{
    ORGLIST list;
    int rc = org_check(handle, org), i;

    if (rc != E_SUCCESS) return rc;
    rc = org_load(&list);
    if (rc == E_SUCCESS) {
        i = org_find(&list, org->bOrgID);
        if (i < 0) {
            rc = E_NOT_FOUND;
        } else {
            memmove(&list.recs[i], &list.recs[i + 1], (list.count - i - 1) * sizeof(ORGREC));
            list.count--;
            rc = org_save(&list);
        }
    }
    free(list.recs);
    return rc;
}

/* ---------------------------------------------------------------- ISAM files */

/* An open ISAM file is read whole at open; order lists the records by key. A browse walks
   order from pos in steps of direction. */
typedef struct {
    uint8_t *data;
    int      count;
    int      recLen;
    int      keyOffset;
    int      keyLen;
    int     *order;
    int      browsing;
    int      direction;
    int      pos;
} ISAMFILE;

static ISAMFILE *g_isamHandles[MAX_HANDLES];

static const uint8_t *isam_key(const ISAMFILE *f, int order)
{
    return f->data + (size_t)f->order[order] * f->recLen + f->keyOffset;
}

static ISAMFILE *isam_handle(int handle)
{
    if (handle < 1 || handle > MAX_HANDLES) return NULL;
    return g_isamHandles[handle - 1];
}

static void isam_free(ISAMFILE *f)
{
    if (f != NULL) {
        free(f->data);
        free(f->order);
        free(f);
    }
}

EXPORT int isamOpen(const char *filename, int mode, int *handle)
{
    char path[MAX_PATH_LEN], header[256];
    ISAMFILE *f;
    FILE *file;
    long size;
    int slot, i, j;

    (void)mode;
    if (filename == NULL || handle == NULL) return ISAM_FILENOTFOUND;
    for (slot = 0; slot < MAX_HANDLES && g_isamHandles[slot] != NULL; slot++) {
    }
    if (slot == MAX_HANDLES) return E_NO_HANDLES;

    normalize_path(path, sizeof path, filename);
    file = fopen(path, "rb");
    if (file == NULL) return ISAM_FILENOTFOUND;

    f = calloc(1, sizeof *f);
    if (f == NULL || fgets(header, sizeof header, file) == NULL
        || sscanf(header, "A4WISAM %d %d %d", &f->recLen, &f->keyOffset, &f->keyLen) != 3
        || f->recLen < 1 || f->keyLen < 1 || f->keyOffset < 0 || f->keyOffset + f->keyLen > f->recLen) {
        free(f);
        fclose(file);
        return E_BAD_FILE;
    }
    fseek(file, 0, SEEK_END);
    size = ftell(file) - (long)strlen(header);
    fseek(file, (long)strlen(header), SEEK_SET);
    if (size % f->recLen != 0) {
        free(f);
        fclose(file);
        return E_BAD_FILE;
    }
    f->count = (int)(size / f->recLen);
    f->data = malloc(size > 0 ? (size_t)size : 1);
    f->order = malloc((f->count > 0 ? (size_t)f->count : 1) * sizeof(int));
    if (f->data == NULL || f->order == NULL || fread(f->data, 1, (size_t)size, file) != (size_t)size) {
        isam_free(f);
        fclose(file);
        return E_BAD_FILE;
    }
    fclose(file);

    /* Insertion sort on the key keeps records with equal keys in file order. */
    for (i = 0; i < f->count; i++) {
        f->order[i] = i;
        for (j = i; j > 0 && memcmp(isam_key(f, j - 1), isam_key(f, j), f->keyLen) > 0; j--) {
            int t = f->order[j];
            f->order[j] = f->order[j - 1];
            f->order[j - 1] = t;
        }
    }

    g_isamHandles[slot] = f;
    *handle = slot + 1;
    return E_SUCCESS;
}

EXPORT int isamClose(int handle)
{
    ISAMFILE *f = isam_handle(handle);
    if (f == NULL) return E_BAD_HANDLE;
    isam_free(f);
    g_isamHandles[handle - 1] = NULL;
    return E_SUCCESS;
}

/* rec holds a record image with the starting key at the key's offset. Ascending starts at the
   first key at or above it, descending at the last key at or below it. */
EXPORT int isamBrowse(int handle, const uint8_t *rec, uint16_t keyno, int direction)
{
    ISAMFILE *f = isam_handle(handle);
    int i;

    if (f == NULL) return E_BAD_HANDLE;
    if (rec == NULL || keyno != 0 || direction == 0) return E_BAD_DATA;
    f->direction = (direction > 0) ? 1 : -1;
    if (f->direction > 0) {
        for (i = 0; i < f->count && memcmp(isam_key(f, i), rec + f->keyOffset, f->keyLen) < 0; i++) {
        }
    } else {
        for (i = f->count - 1; i >= 0 && memcmp(isam_key(f, i), rec + f->keyOffset, f->keyLen) > 0; i--) {
        }
    }
    f->pos = i;
    f->browsing = 1;
    return E_SUCCESS;
}

static int isam_copy(const ISAMFILE *f, int order, uint8_t *rec, uint16_t *len, uint32_t *recno)
{
    if (rec == NULL || len == NULL || *len < f->recLen) return E_BUFFER_SIZE;
    memcpy(rec, f->data + (size_t)f->order[order] * f->recLen, f->recLen);
    *len = (uint16_t)f->recLen;
    if (recno != NULL) *recno = (uint32_t)f->order[order] + 1;
    return E_SUCCESS;
}

EXPORT int isamFetch(int handle, uint8_t *rec, uint16_t *len, uint32_t *recno, uint16_t lockrec)
{
    ISAMFILE *f = isam_handle(handle);
    int rc;

    (void)lockrec;
    if (f == NULL) return E_BAD_HANDLE;
    if (!f->browsing || f->pos < 0 || f->pos >= f->count) return ISAM_EOF;
    rc = isam_copy(f, f->pos, rec, len, recno);
    if (rc == E_SUCCESS) f->pos += f->direction;
    return rc;
}

EXPORT int isamEndBrowse(int handle)
{
    ISAMFILE *f = isam_handle(handle);
    if (f == NULL) return E_BAD_HANDLE;
    f->browsing = 0;
    return E_SUCCESS;
}

/* rec holds a record image with the key at the key's offset. */
EXPORT int isamGet(int handle, uint8_t *rec, uint16_t keyno, uint16_t *len, uint32_t *recno, uint16_t lockrec)
{
    ISAMFILE *f = isam_handle(handle);
    int i;

    (void)lockrec;
    if (f == NULL) return E_BAD_HANDLE;
    if (rec == NULL || keyno != 0) return E_BAD_DATA;
    for (i = 0; i < f->count; i++) {
        if (memcmp(isam_key(f, i), rec + f->keyOffset, f->keyLen) == 0) {
            return isam_copy(f, i, rec, len, recno);
        }
    }
    return ISAM_NOTFOUND;
}
