/*
 * libwelvabex: a stand-in of the SDK's native library, the one the C# wrappers in src/welvabex
 * reach through [DllImport("welvabex")]. No service is reached: the ad, analytics, crash and
 * billing services are not rebuilt, and every call answers as an offline SDK does.
 *
 * Only the entry points that the C# calls at run time are here:
 *   - no ad is ready, an ad position has no parameters and the video limit is 0;
 *   - removing an ad-ready callback does nothing;
 *   - SDK init, analytics sign-in and crash reports print one line each to stdout;
 *   - the pay operator is unknown (0), a gift id is unknown (-1), and every order answers unpaid
 *     by calling its callback before returning, with a PayResponse text in LyParam form:
 *         payId=<id>&payResult=2&reason=no billing service&userdata=<userdata>
 *     where 2 is PayResult.Fail and the characters , [ ] & = \ of userdata are escaped with a
 *     backslash, so LyParam reads the userdata back unchanged.
 *
 * Build: gcc -shared -fPIC -o libwelvabex.so stubs/welvabex.c
 * C# marshals bool as a 4-byte BOOL by default, so the bool answers are ints here.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define WELVABEX_PAY_OPERATOR_UNKNOWN 0 /* PayOperator.Unknown */
#define WELVABEX_GIFT_ID_UNKNOWN (-1)
#define WELVABEX_PAY_RESULT_FAIL 2      /* PayResult.Fail */
#define WELVABEX_PAY_FAIL_REASON "no billing service"

typedef void (*COnPayFinishCallback)(const char *payResponseStr);

/* Prints text on the current line, with line breaks and other control characters as spaces, so
 * that each call prints exactly one line. */
static void print_one_line_text(const char *text)
{
    const char *p;

    if (text == NULL) {
        return;
    }
    for (p = text; *p != '\0'; p++) {
        unsigned char c = (unsigned char)*p;
        putchar(c < 0x20 || c == 0x7f ? ' ' : c);
    }
}

/* The SDK */

void Welvabex_SdkLoader_init(void)
{
    printf("libwelvabex: SDK init (offline stand-in, no service reached)\n");
    fflush(stdout);
}

/* Ads */

void Welvabex_Ads_removeAdReadyChangedCallback(const char *adPositionName)
{
    (void)adPositionName;
}

int Welvabex_Ads_isAdReady(const char *adPositionName)
{
    (void)adPositionName;
    return 0;
}

int Welvabex_Ads_isAdReady2(const char *adPositionName, const char *type)
{
    (void)adPositionName;
    (void)type;
    return 0;
}

void Welvabex_Ads_getAdPositionParam(const char *adPositionName, const char *valueName, char *param, int paramSize)
{
    (void)adPositionName;
    (void)valueName;
    if (param != NULL && paramSize > 0) {
        param[0] = '\0';
    }
}

int Welvabex_Ads_getVideoLimitOpenNum(void)
{
    return 0;
}

/* Analytics */

void Welvabex_Analytics_profileSignIn(const char *uid)
{
    printf("libwelvabex: analytics profileSignIn uid=");
    print_one_line_text(uid);
    printf("\n");
    fflush(stdout);
}

/* Crash reports */

void Welvabex_LyCrash_reportException(int category, const char *type, const char *msg, const char *traceback)
{
    (void)traceback;
    printf("libwelvabex: crash report category=%d type=", category);
    print_one_line_text(type);
    printf(" msg=");
    print_one_line_text(msg);
    printf("\n");
    fflush(stdout);
}

/* Billing */

int Welvabex_Pay_getPayOperator(void)
{
    return WELVABEX_PAY_OPERATOR_UNKNOWN;
}

int Welvabex_Pay_getGiftId(const char *giftName)
{
    (void)giftName;
    return WELVABEX_GIFT_ID_UNKNOWN;
}

/* Copies text to out with a backslash before each character LyParam treats as special, as
 * LyParam.toStringCheck does; out needs room for twice the length of text plus one. */
static void lyparam_escape(const char *text, char *out)
{
    const char *p;

    for (p = text; *p != '\0'; p++) {
        if (strchr(",[]&=\\", *p) != NULL) {
            *out++ = '\\';
        }
        *out++ = *p;
    }
    *out = '\0';
}

void Welvabex_Pay_orderPay2(int payId, const char *userdata, COnPayFinishCallback callback)
{
    static const char format[] = "payId=%d&payResult=%d&reason=%s&userdata=%s";
    const char *data = userdata != NULL ? userdata : "";
    char *escaped = malloc(strlen(data) * 2 + 1);
    size_t size = sizeof(format) + 16 + sizeof(WELVABEX_PAY_FAIL_REASON) + strlen(data) * 2;
    char *response = malloc(size);

    if (callback != NULL && escaped != NULL && response != NULL) {
        lyparam_escape(data, escaped);
        snprintf(response, size, format, payId, WELVABEX_PAY_RESULT_FAIL, WELVABEX_PAY_FAIL_REASON, escaped);
        callback(response);
    }
    free(escaped);
    free(response);
}
