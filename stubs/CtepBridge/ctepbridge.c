/* Stand-in for CtepBridge.dll, the native C-TEP payment terminal bridge that Drabezo.TorveNo.Ctep (012) loads.
   It answers as a machine with no terminal attached: the service starts and stops, no terminal ever connects,
   terminal info returns nothing, and sales, cancels and resets are refused with "no terminal connected".
   Only the ctepb_* functions that CtepManagedBridge.cs imports, written from those imports. */
#include <stdint.h>
#include <stdio.h>

typedef void (*ctepb_event_cb)(int eventType, const char *utf8Json);
typedef void (*ctepb_result_cb)(int64_t requestId, const char *utf8Json);

enum { EVT_SERVICE_START = 1, EVT_SERVICE_STOP = 2 };

static ctepb_event_cb g_events;
static int g_started;

static int fail(char *err, int errLen, const char *msg)
{
    if (err != NULL && errLen > 0)
        snprintf(err, (size_t)errLen, "%s", msg);
    return 1;
}

const char *ctepb_version(void)
{
    return "CtepBridge stand-in 1.0 (no terminal)";
}

int ctepb_start(const char *port, const char *optionsJson, ctepb_event_cb cb, char *err, int errLen)
{
    (void)port; (void)optionsJson;
    g_events = cb;
    g_started = 1;
    if (g_events != NULL)
        g_events(EVT_SERVICE_START, "{}");
    return 0;
}

void ctepb_stop(void)
{
    if (!g_started)
        return;
    g_started = 0;
    if (g_events != NULL)
        g_events(EVT_SERVICE_STOP, "{}");
    g_events = NULL;
}

/* 1 would mean a terminal is connected and buf holds its JSON; no terminal is ever connected here. */
int ctepb_terminal_info(char *buf, int len)
{
    if (buf != NULL && len > 0)
        buf[0] = '\0';
    return 0;
}

int ctepb_sale(const char *amount, const char *merchantText, uint32_t saleSystemActionId, int64_t requestId,
               ctepb_result_cb cb, char *err, int errLen)
{
    (void)amount; (void)merchantText; (void)saleSystemActionId; (void)requestId; (void)cb;
    return fail(err, errLen, g_started ? "no terminal connected" : "service not started");
}

int ctepb_cancel(int64_t requestId, ctepb_result_cb cb, char *err, int errLen)
{
    (void)requestId; (void)cb;
    return fail(err, errLen, g_started ? "no terminal connected" : "service not started");
}

int ctepb_reset_transaction(void)
{
    return 1;
}
