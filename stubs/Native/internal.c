/*
 * Stand-in for the iOS app binary's native entry points that the code binds with
 * DllImport("__Internal"): the one-key (carrier) sign-in plug-in (OneKeyBridge.cs), the device
 * utilities (IOSUtil.cs), the Alibaba public-DNS SDK (IOSAlipdnsHelper.cs) and the privacy
 * bridge's locale (PrivacyNativeBridge.cs). The build compiles it into lib__Internal.so beside the
 * assemblies, where .NET looks for "__Internal" on Linux.
 *
 * The device here has no SIM card and no carrier: environment checks, page preloads and token
 * requests fail with the one-key SDK's "no SIM card" result. The locale is this machine's: LC_ALL,
 * else LANG, in iOS form ("en_US.UTF-8" gives "en_US"; unset, "C" or "POSIX" give "en_US").
 * Strings returned to .NET are malloc'd, since the marshaller frees them; strings handed to a
 * callback stay owned by this side. The network is this machine's (getifaddrs).
 */
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <arpa/inet.h>

/* OneKeyBridge.OneKeyUnityCallback: (requestId, resultJson), cdecl. */
typedef void (*OneKeyUnityCallback)(int requestId, const char *resultJson);

static char *dup_string(const char *s)
{
    size_t n = strlen(s) + 1;
    char *p = malloc(n);
    if (p) memcpy(p, s, n);
    return p;
}

/* The one-key SDK's result, as OneKeyBridge reads it into TXAuthResult: {resultCode, msg}.
 * The answer is given before the call returns: .NET keeps the callback's delegate alive only for
 * the duration of the call, and OneKeyBridge stores each request before calling in. */
static void answer(int requestId, OneKeyUnityCallback callback, const char *code, const char *msg)
{
    char json[256];
    if (!callback) return;
    snprintf(json, sizeof json, "{\"resultCode\":\"%s\",\"msg\":\"%s\"}", code, msg);
    callback(requestId, json);
}

#define RESULT_SUCCESS "600000"
#define RESULT_NO_SIM "600007"
#define RESULT_KEY_INVALID "600017"

/* Registers the app's secret key; an empty key cannot be parsed. */
void OneKeySetAuthSDKInfo(int requestId, const char *info, OneKeyUnityCallback callback)
{
    if (info == NULL || info[0] == '\0')
        answer(requestId, callback, RESULT_KEY_INVALID, "AppID、Appkey解析失败");
    else
        answer(requestId, callback, RESULT_SUCCESS, "");
}

void OneKeyAccelerateLoginPageWithTimeout(int requestId, double timeout, OneKeyUnityCallback callback)
{
    (void)timeout;
    answer(requestId, callback, RESULT_NO_SIM, "未检测到sim卡");
}

void OneKeyCheckEnvAvailableWithAuthType(int requestId, int authType, OneKeyUnityCallback callback)
{
    (void)authType;
    answer(requestId, callback, RESULT_NO_SIM, "未检测到sim卡");
}

/* No login page is shown without a SIM card, so the request ends at once with the failure. */
void OneKeyGetLoginTokenWithTimeout(int requestId, double timeout, const char *privacyJson, OneKeyUnityCallback callback)
{
    (void)timeout;
    (void)privacyJson;
    answer(requestId, callback, RESULT_NO_SIM, "未检测到sim卡");
}

/* Dismissing the login page: there is none on screen, so it is done at once. C# bool arrives as a
 * 4-byte BOOL. */
void OneKeyCancelLoginVCAnimatedWithComplete(int requestId, int animated, OneKeyUnityCallback callback)
{
    (void)animated;
    answer(requestId, callback, RESULT_SUCCESS, "");
}

/* LC_ALL (else LANG) in iOS form ("language_REGION"): the part before any '.' or '@'. */
static void locale_identifier(char *out, size_t size)
{
    const char *lang = getenv("LC_ALL");
    size_t n;
    if (lang == NULL || lang[0] == '\0')
        lang = getenv("LANG");
    if (lang == NULL || lang[0] == '\0' || strcmp(lang, "C") == 0 || strcmp(lang, "POSIX") == 0
        || strncmp(lang, "C.", 2) == 0)
        lang = "en_US";
    n = strcspn(lang, ".@");
    if (n >= size) n = size - 1;
    memcpy(out, lang, n);
    out[n] = '\0';
}

/* IOSUtil: the region of the device's locale ("US" for "en_US"), none (NULL) when it names none,
   as a device's locale may have no country code. */
char *_getContryCode(void)
{
    char locale[64];
    const char *region;
    locale_identifier(locale, sizeof locale);
    region = strchr(locale, '_');
    return region ? dup_string(region + 1) : NULL;
}

/* IOSUtil: the device's locale identifier, e.g. "en_US". */
char *_getLocaleIdentifier(void)
{
    char locale[64];
    locale_identifier(locale, sizeof locale);
    return dup_string(locale);
}

/* IOSUtil: the tracking permission prompt; not granted here, nothing changes. */
void _requireIdfaPermission(void)
{
}

/* IOSUtil: asks the store for its products; there is no store here, so nothing arrives. */
void _requestPreOrder(int mode)
{
    (void)mode;
}

/* IOSUtil: the app's purchase receipt; none here, so an empty string. */
char *_getReceiptBody(int mode)
{
    (void)mode;
    return dup_string("");
}

/* IOSUtil: the IPv4 broadcast addresses of this machine's interfaces, ';'-separated; empty when
 * there are none. */
char *_getBroadcastAddress(void)
{
    struct ifaddrs *addrs, *a;
    char list[1024] = "", address[INET_ADDRSTRLEN];
    if (getifaddrs(&addrs) != 0)
        return dup_string("");
    for (a = addrs; a != NULL; a = a->ifa_next)
    {
        if (a->ifa_addr == NULL || a->ifa_addr->sa_family != AF_INET || !(a->ifa_flags & IFF_BROADCAST)
            || a->ifa_broadaddr == NULL)
            continue;
        inet_ntop(AF_INET, &((struct sockaddr_in *)a->ifa_broadaddr)->sin_addr, address, sizeof address);
        if (strlen(list) + strlen(address) + 2 > sizeof list)
            break;
        if (list[0] != '\0')
            strcat(list, ";");
        strcat(list, address);
    }
    freeifaddrs(addrs);
    return dup_string(list);
}

/* IOSAlipdnsHelper: the public-DNS lookup; its ';'-separated list is empty here, so the system
 * resolver is used. */
char *_getIpv4DataWithDomain(const char *domain)
{
    (void)domain;
    return dup_string("");
}

/* PrivacyNativeBridge: the device's locale identifier, e.g. "en_US". */
char *CallGetLocaleIdentifier(void)
{
    char locale[64];
    locale_identifier(locale, sizeof locale);
    return dup_string(locale);
}
