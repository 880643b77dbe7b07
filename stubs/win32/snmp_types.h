/*
 * Types shared by the mgmtapi.dll and snmpapi.dll stand-ins: the Windows SNMP structures in the
 * layout PortService declares them (AsnAny, AsnObjectIdentifier, SnmpVarBind, SnmpVarBindList).
 */
#ifndef SNMP_TYPES_H
#define SNMP_TYPES_H
#include <stdint.h>

typedef struct {
    uint32_t idLength;
    uint32_t *ids;
} AsnObjectIdentifier;

typedef struct {
    uint8_t *stream;
    uint32_t length;
    int32_t dynamic;
} AsnOctetString;

typedef struct {
    uint8_t asnType;
    union {
        int32_t number;
        uint32_t unsigned32;
        uint64_t counter64;
        AsnOctetString string;
        AsnObjectIdentifier object;
    } asnValue;
} AsnAny;

typedef struct {
    AsnObjectIdentifier name;
    AsnAny value;
} SnmpVarBind;

typedef struct {
    SnmpVarBind *list;
    uint32_t len;
} SnmpVarBindList;

/* BER tags, the same numbers in Windows and net-snmp */
#define TAG_OCTETSTRING 0x04
#define TAG_OBJECTIDENTIFIER 0x06
#define TAG_IPADDRESS 0x40
#define TAG_OPAQUE 0x44
#endif
