/*
 * Stand-in for mgmtapi.dll (the Windows SNMP manager API), built as libmgmtapi.dll.so;
 * dllmap.config points Mono's mgmtapi.dll imports here. SnmpMgrOpen, SnmpMgrStrToOid,
 * SnmpMgrRequest and SnmpMgrClose hand on to Debian's net-snmp library (SNMPv1 with the
 * given community, as the Windows manager API speaks). The agent is the address given, on
 * UDP port 161 unless POSSUITE_SNMP_PORT names another.
 */
#include <net-snmp/net-snmp-config.h>
#include <net-snmp/net-snmp-includes.h>
#include <errno.h>
#include <pthread.h>
#include <stdlib.h>
#include <string.h>
#include "snmp_types.h"

#define SNMP_MGMTAPI_TIMEOUT 40
#define SNMP_MGMTAPI_SELECT_FDERRORS 41
#define SNMP_MGMTAPI_INVALID_SESSION 44

static pthread_once_t once = PTHREAD_ONCE_INIT;

static void init_library(void)
{
    /* No configuration files and no MIB modules: OIDs come numeric. */
    netsnmp_ds_set_boolean(NETSNMP_DS_LIBRARY_ID, NETSNMP_DS_LIB_DONT_READ_CONFIGS, 1);
    netsnmp_ds_set_boolean(NETSNMP_DS_LIBRARY_ID, NETSNMP_DS_LIB_DISABLE_PERSISTENT_LOAD, 1);
    netsnmp_ds_set_boolean(NETSNMP_DS_LIBRARY_ID, NETSNMP_DS_LIB_DISABLE_PERSISTENT_SAVE, 1);
    if (getenv("MIBS") == NULL) setenv("MIBS", "", 0);
    init_snmp("mgmtapi");
}

void *SnmpMgrOpen(const char *agent, const char *community, int timeout, int retries)
{
    netsnmp_session s;
    char peer[300];
    const char *port = getenv("POSSUITE_SNMP_PORT");
    void *session;
    if (agent == NULL || community == NULL) {
        errno = SNMP_MGMTAPI_INVALID_SESSION;
        return NULL;
    }
    pthread_once(&once, init_library);
    snprintf(peer, sizeof peer, strchr(agent, ':') ? "%s" : "%s:%s", agent, port && *port ? port : "161");
    snmp_sess_init(&s);
    s.version = SNMP_VERSION_1;
    s.peername = peer;
    s.community = (u_char *)community;
    s.community_len = strlen(community);
    s.timeout = (long)timeout * 1000;
    s.retries = retries;
    session = snmp_sess_open(&s);
    if (session == NULL) errno = SNMP_MGMTAPI_INVALID_SESSION;
    return session;
}

int SnmpMgrClose(void *session)
{
    return session != NULL && snmp_sess_close(session) == 1;
}

int SnmpMgrStrToOid(const char *text, AsnObjectIdentifier *oid)
{
    static const uint32_t mib2[] = {1, 3, 6, 1, 2, 1};
    uint32_t ids[MAX_OID_LEN];
    uint32_t n = 0;
    const char *p = text;
    char *end;
    if (text == NULL || oid == NULL) return 0;
    if (*p == '.') p++;
    else {
        /* Without a leading dot the name is under mib-2, as Windows reads it. */
        memcpy(ids, mib2, sizeof mib2);
        n = 6;
    }
    while (*p) {
        unsigned long v = strtoul(p, &end, 10);
        if (end == p || n >= MAX_OID_LEN || (*end && *end != '.')) return 0;
        ids[n++] = (uint32_t)v;
        p = *end ? end + 1 : end;
    }
    oid->ids = malloc(n * sizeof(uint32_t));
    memcpy(oid->ids, ids, n * sizeof(uint32_t));
    oid->idLength = n;
    return n > 0;
}

/* Puts a reply variable into the Windows value form, taking memory the snmpapi stand-in frees. */
static void set_value(AsnAny *value, const netsnmp_variable_list *v)
{
    size_t i;
    value->asnType = v->type;
    memset(&value->asnValue, 0, sizeof value->asnValue);
    switch (v->type) {
    case TAG_OCTETSTRING: case TAG_IPADDRESS: case TAG_OPAQUE:
        value->asnValue.string.stream = malloc(v->val_len ? v->val_len : 1);
        memcpy(value->asnValue.string.stream, v->val.string, v->val_len);
        value->asnValue.string.length = (uint32_t)v->val_len;
        value->asnValue.string.dynamic = 1;
        break;
    case TAG_OBJECTIDENTIFIER:
        value->asnValue.object.idLength = (uint32_t)(v->val_len / sizeof(oid));
        value->asnValue.object.ids = malloc((v->val_len / sizeof(oid) + 1) * sizeof(uint32_t));
        for (i = 0; i < v->val_len / sizeof(oid); i++) value->asnValue.object.ids[i] = (uint32_t)v->val.objid[i];
        break;
    case ASN_COUNTER64:
        value->asnValue.counter64 = ((uint64_t)v->val.counter64->high << 32) | v->val.counter64->low;
        break;
    case ASN_INTEGER: case ASN_COUNTER: case ASN_GAUGE: case ASN_TIMETICKS:
        value->asnValue.number = (int32_t)*v->val.integer;
        break;
    }
}

int SnmpMgrRequest(void *session, uint8_t type, SnmpVarBindList *vbl, int32_t *error_status, int32_t *error_index)
{
    netsnmp_pdu *pdu, *response = NULL;
    netsnmp_variable_list *v;
    uint32_t i;
    int status;
    if (session == NULL || vbl == NULL) {
        errno = SNMP_MGMTAPI_INVALID_SESSION;
        return 0;
    }
    pdu = snmp_pdu_create(type);
    for (i = 0; i < vbl->len; i++) {
        oid name[MAX_OID_LEN];
        uint32_t k, n = vbl->list[i].name.idLength < MAX_OID_LEN ? vbl->list[i].name.idLength : MAX_OID_LEN;
        for (k = 0; k < n; k++) name[k] = vbl->list[i].name.ids[k];
        snmp_add_null_var(pdu, name, n);
    }
    status = snmp_sess_synch_response(session, pdu, &response);
    if (status != STAT_SUCCESS || response == NULL) {
        if (response) snmp_free_pdu(response);
        errno = status == STAT_TIMEOUT ? SNMP_MGMTAPI_TIMEOUT : SNMP_MGMTAPI_SELECT_FDERRORS;
        return 0;
    }
    if (error_status) *error_status = (int32_t)response->errstat;
    if (error_index) *error_index = (int32_t)response->errindex;
    for (i = 0, v = response->variables; v && i < vbl->len; i++, v = v->next_variable)
        set_value(&vbl->list[i].value, v);
    snmp_free_pdu(response);
    errno = 0;
    return 1;
}
