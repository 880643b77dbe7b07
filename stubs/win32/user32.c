/*
 * Stand-in for user32.dll (Windows), built as libuser32.dll.so; dllmap.config points Mono's
 * user32.dll imports here. Mono's Windows Forms draws no system menu, so each window's system
 * menu is kept here as a small item list (Restore, Move, Size, Minimize, Maximize, separator,
 * Close, as Windows starts it) that GetSystemMenu, GetMenuItemCount, RemoveMenu and
 * InsertMenuItem act on.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define MF_BYPOSITION 0x400u
#define MIIM_ID 0x2u
#define MIIM_TYPE 0x10u
#define MIIM_STRING 0x40u
#define MIIM_FTYPE 0x100u
#define MFT_SEPARATOR 0x800u

typedef struct {
    uint32_t cbSize;
    uint32_t fMask;
    uint32_t fType;
    uint32_t fState;
    uint32_t wID;
    void *hSubMenu;
    void *hbmpChecked;
    void *hbmpUnchecked;
    uint32_t dwItemData;
    const char *dwTypeData;
    uint32_t cch;
    void *hbmpItem;
} MENUITEMINFO;

typedef struct {
    uint32_t id, type;
    char text[64];
} item_t;

typedef struct {
    void *hwnd;
    int count;
    item_t items[32];
} menu_t;

#define MAX_MENUS 256
static menu_t menus[MAX_MENUS];
static int next_menu;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static void menu_reset(menu_t *m)
{
    static const item_t first[] = {
        {0xF120, 0, "&Restore"}, {0xF010, 0, "&Move"}, {0xF000, 0, "&Size"},
        {0xF020, 0, "Mi&nimize"}, {0xF030, 0, "Ma&ximize"}, {0, MFT_SEPARATOR, ""},
        {0xF060, 0, "&Close\tAlt+F4"},
    };
    m->count = (int)(sizeof first / sizeof first[0]);
    memcpy(m->items, first, sizeof first);
}

static menu_t *menu_of(void *hmenu)
{
    menu_t *m = hmenu;
    return (m >= menus && m < menus + MAX_MENUS && m->hwnd) ? m : NULL;
}

void *GetSystemMenu(void *hwnd, int revert)
{
    menu_t *m = NULL;
    int i;
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_MENUS && m == NULL; i++)
        if (menus[i].hwnd == hwnd) m = &menus[i];
    if (m == NULL) {
        /* A window not seen before takes the next slot, the oldest once all are used. */
        m = &menus[next_menu];
        next_menu = (next_menu + 1) % MAX_MENUS;
        m->hwnd = hwnd;
        menu_reset(m);
    }
    if (revert) menu_reset(m);
    pthread_mutex_unlock(&lock);
    return revert ? NULL : m;
}

int GetMenuItemCount(void *hmenu)
{
    menu_t *m;
    int n = -1;
    pthread_mutex_lock(&lock);
    if ((m = menu_of(hmenu)) != NULL) n = m->count;
    pthread_mutex_unlock(&lock);
    return n;
}

int RemoveMenu(void *hmenu, uint32_t position, uint32_t flags)
{
    menu_t *m;
    int i, at = -1;
    pthread_mutex_lock(&lock);
    if ((m = menu_of(hmenu)) != NULL) {
        if (flags & MF_BYPOSITION) at = position < (uint32_t)m->count ? (int)position : -1;
        else
            for (i = 0; i < m->count && at < 0; i++)
                if (m->items[i].type != MFT_SEPARATOR && m->items[i].id == position) at = i;
        if (at >= 0) {
            memmove(&m->items[at], &m->items[at + 1], (size_t)(m->count - at - 1) * sizeof(item_t));
            m->count--;
        }
    }
    pthread_mutex_unlock(&lock);
    return at >= 0;
}

int InsertMenuItem(void *hmenu, uint32_t item, int by_position, const MENUITEMINFO *mii)
{
    menu_t *m;
    int i, at = -1;
    item_t it = {0, 0, ""};
    pthread_mutex_lock(&lock);
    if ((m = menu_of(hmenu)) != NULL && mii != NULL && m->count < 32) {
        if (by_position) at = item < (uint32_t)m->count ? (int)item : m->count;
        else {
            for (i = 0; i < m->count && at < 0; i++)
                if (m->items[i].id == item) at = i;
            if (at < 0) at = m->count;
        }
        if (mii->fMask & MIIM_ID) it.id = mii->wID;
        if (mii->fMask & (MIIM_FTYPE | MIIM_TYPE)) it.type = mii->fType;
        if ((mii->fMask & MIIM_STRING || (mii->fMask & MIIM_TYPE && !(it.type & MFT_SEPARATOR))) && mii->dwTypeData)
            snprintf(it.text, sizeof it.text, "%s", mii->dwTypeData);
        memmove(&m->items[at + 1], &m->items[at], (size_t)(m->count - at) * sizeof(item_t));
        m->items[at] = it;
        m->count++;
    }
    pthread_mutex_unlock(&lock);
    return at >= 0;
}
