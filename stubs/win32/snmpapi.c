/*
 * Stand-in for snmpapi.dll (Windows SNMP utility functions), built as libsnmpapi.dll.so;
 * dllmap.config points Mono's snmpapi.dll imports here. SnmpUtilMemAlloc hands out zeroed
 * memory; SnmpUtilOidFree and SnmpUtilVarBindListFree free what the mgmtapi stand-in and
 * SnmpUtilMemAlloc allocated (both use the C heap).
 */
#include <stdlib.h>
#include "snmp_types.h"

void *SnmpUtilMemAlloc(uint32_t bytes)
{
    return calloc(1, bytes ? bytes : 1);
}

void SnmpUtilOidFree(AsnObjectIdentifier *oid)
{
    if (oid == NULL) return;
    free(oid->ids);
    oid->ids = NULL;
    oid->idLength = 0;
}

void SnmpUtilVarBindListFree(SnmpVarBindList *vbl)
{
    uint32_t i;
    if (vbl == NULL) return;
    for (i = 0; vbl->list && i < vbl->len; i++) {
        SnmpVarBind *vb = &vbl->list[i];
        SnmpUtilOidFree(&vb->name);
        switch (vb->value.asnType) {
        case TAG_OCTETSTRING: case TAG_IPADDRESS: case TAG_OPAQUE:
            if (vb->value.asnValue.string.dynamic) free(vb->value.asnValue.string.stream);
            break;
        case TAG_OBJECTIDENTIFIER:
            SnmpUtilOidFree(&vb->value.asnValue.object);
            break;
        }
    }
    free(vbl->list);
    vbl->list = NULL;
    vbl->len = 0;
}
