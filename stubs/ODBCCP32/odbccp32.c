/* Stand-in for ODBCCP32.dll, Windows' ODBC setup library: SQLConfigDataSource with the Access
 * driver compacts or checks the SQLite file that stands for an Access database file here. */
#include <string.h>
#include <sqlite3.h>

#define ACCESS_DRIVER "Microsoft Access Driver (*.MDB)"

/* Runs one statement, with an optional text parameter, to its end; the first row's text, if
 * any, is copied to result. */
static int run(sqlite3 *db, const char *sql, const char *parameter, char *result, int size)
{
    sqlite3_stmt *statement;
    int rc;

    if (sqlite3_prepare_v2(db, sql, -1, &statement, NULL) != SQLITE_OK)
        return 0;
    if (parameter)
        sqlite3_bind_text(statement, 1, parameter, -1, SQLITE_TRANSIENT);
    rc = sqlite3_step(statement);
    if (rc == SQLITE_ROW && result && sqlite3_column_text(statement, 0))
        strncpy(result, (const char *)sqlite3_column_text(statement, 0), size - 1);
    return sqlite3_finalize(statement) == SQLITE_OK;
}

/* COMPACT_DB=<source> <destination>: the source compacted into the destination, in place when
 * they are the same file. REPAIR_DB=<path>: TRUE only when the file passes its check. */
int SQLConfigDataSource(void *parent, unsigned short request, const char *driver, const char *attributes)
{
    char path[4096] = "", result[16] = "";
    const char *destination = NULL;
    sqlite3 *db;
    int ok = 0;

    if (!driver || !attributes || strcmp(driver, ACCESS_DRIVER) != 0)
        return 0;
    if (strncmp(attributes, "COMPACT_DB=", 11) == 0)
    {
        strncpy(path, attributes + 11, sizeof(path) - 1);
        char *space = strchr(path, ' ');
        if (!space)
            return 0;
        *space = '\0';
        destination = space + 1;
    }
    else if (strncmp(attributes, "REPAIR_DB=", 10) == 0)
        strncpy(path, attributes + 10, sizeof(path) - 1);
    else
        return 0;

    if (sqlite3_open_v2(path, &db, SQLITE_OPEN_READWRITE, NULL) == SQLITE_OK)
    {
        if (!destination)
            ok = run(db, "PRAGMA integrity_check", NULL, result, sizeof(result)) && strcmp(result, "ok") == 0;
        else if (strcmp(path, destination) == 0)
            ok = run(db, "VACUUM", NULL, NULL, 0);
        else
            ok = run(db, "VACUUM INTO ?", destination, NULL, 0);
    }
    sqlite3_close(db);
    return ok;
}
