/*
 * Stand-in for an adapter's RP1210 library (the vendor's driver for the adapter device) and for
 * the vehicle bus behind it. One build is installed under each adapter's name, as <NAME>.dll in
 * the Windows directory's System32 folder, and plays the adapter that its own vendor INI,
 * <NAME>.ini in the Windows directory, describes:
 *
 *   [VendorInformation]        DLLVersion and APIVersion: the version strings it reports
 *   [Device<id>]               Firmware: present for each device id that is plugged in
 *   [Device<id> <protocol>]    present for each protocol that device carries: Speed, the bus
 *                              speed it detects ("0" when none), and Traffic, 1 when the bus
 *                              carries traffic (a message every MESSAGE_INTERVAL seconds)
 *
 * It reads the INI through the kernel32 stand-in's GetPrivateProfileString and
 * GetPrivateProfileInt, loaded into the same process.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>
#include <time.h>

#define ERR_INVALID_CLIENT_ID 129
#define ERR_CLIENT_AREA_FULL 131
#define ERR_INVALID_PROTOCOL 136
#define ERR_HARDWARE_NOT_RESPONDING 142
#define ERR_INVALID_COMMAND 144
#define MAX_CLIENTS 128
#define MESSAGE_INTERVAL 0.1

int GetPrivateProfileString(const char *section, const char *key, const char *defaultValue,
                            char *returned, int size, const char *file);
int GetPrivateProfileInt(const char *section, const char *key, int defaultValue, const char *file);

static struct client {
    int connected, device, traffic, pass;
    char speed[17];
    double last_message;
} clients[MAX_CLIENTS];

static double now(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

/* <NAME>.ini, from this library's own file name. */
static const char *ini_name(void)
{
    static char name[256];
    Dl_info info;
    const char *file, *dot;

    dladdr((void *)ini_name, &info);
    file = strrchr(info.dli_fname, '/') ? strrchr(info.dli_fname, '/') + 1 : info.dli_fname;
    dot = strrchr(file, '.');
    snprintf(name, sizeof name, "%.*s.ini", dot ? (int)(dot - file) : (int)strlen(file), file);
    return name;
}

static struct client *find(short clientId)
{
    return clientId >= 0 && clientId < MAX_CLIENTS && clients[clientId].connected ? &clients[clientId] : NULL;
}

short RP1210_ClientConnect(void *hwnd, short deviceId, const char *protocol, int txBufferSize,
                           int rxBufferSize, short packetizing)
{
    char section[300], value[17];
    short id;

    snprintf(section, sizeof section, "Device%d", deviceId);
    if (!GetPrivateProfileString(section, "Firmware", "", value, sizeof value, ini_name()))
        return ERR_HARDWARE_NOT_RESPONDING;
    snprintf(section, sizeof section, "Device%d %s", deviceId, protocol);
    if (!GetPrivateProfileString(section, "Speed", "", value, sizeof value, ini_name()))
        return ERR_INVALID_PROTOCOL;
    for (id = 0; id < MAX_CLIENTS && clients[id].connected; id++)
        ;
    if (id == MAX_CLIENTS)
        return ERR_CLIENT_AREA_FULL;
    clients[id] = (struct client){1, deviceId, GetPrivateProfileInt(section, "Traffic", 0, ini_name()), 0, "", now()};
    snprintf(clients[id].speed, sizeof clients[id].speed, "%s", value);
    return id;
}

short RP1210_ClientDisconnect(short clientId)
{
    struct client *client = find(clientId);

    if (!client)
        return ERR_INVALID_CLIENT_ID;
    client->connected = 0;
    return 0;
}

short RP1210_SendMessage(short clientId, const unsigned char *message, short messageSize,
                         short notifyStatusOnTx, short blockOnSend)
{
    return find(clientId) ? 0 : ERR_INVALID_CLIENT_ID;
}

/* Gives one message, its 4-byte time stamp, when one has arrived since the last. */
short RP1210_ReadMessage(short clientId, unsigned char *message, short bufferSize, short blockOnRead)
{
    struct client *client = find(clientId);
    double time = now();
    unsigned int stamp = (unsigned int)(time * 1000);

    if (!client)
        return -ERR_INVALID_CLIENT_ID;
    if (!client->pass || !client->traffic || bufferSize < 4 || time - client->last_message < MESSAGE_INTERVAL)
        return 0;
    client->last_message = time;
    message[0] = stamp >> 24;
    message[1] = stamp >> 16;
    message[2] = stamp >> 8;
    message[3] = stamp;
    return 4;
}

short RP1210_SendCommand(short commandNumber, short clientId, unsigned char *buffer, short size)
{
    struct client *client = find(clientId);

    if (!client)
        return ERR_INVALID_CLIENT_ID;
    switch (commandNumber) {
    case 3: /* set all filter states to pass: only messages from now on come through */
        client->pass = 1;
        client->last_message = now();
        return 0;
    case 17: /* set all filter states to discard */
        client->pass = 0;
        return 0;
    case 45: /* get protocol connection speed */
        if (size < 17)
            return ERR_INVALID_COMMAND;
        memset(buffer, 0, 17);
        memcpy(buffer, client->speed, strlen(client->speed));
        return 0;
    }
    return ERR_INVALID_COMMAND;
}

short RP1210_GetErrorMsg(short errorCode, char *description)
{
    static const struct { short code; const char *text; } errors[] = {
        {ERR_INVALID_CLIENT_ID, "Invalid client id"},
        {ERR_CLIENT_AREA_FULL, "Too many clients connected"},
        {ERR_INVALID_PROTOCOL, "Protocol not supported by the device"},
        {ERR_HARDWARE_NOT_RESPONDING, "Device not connected"},
        {ERR_INVALID_COMMAND, "Command not supported"},
    };
    size_t i;

    for (i = 0; i < sizeof errors / sizeof errors[0]; i++) {
        if (errors[i].code == errorCode) {
            strcpy(description, errors[i].text);
            return 0;
        }
    }
    return ERR_INVALID_COMMAND;
}

short RP1210_GetHardwareStatus(short clientId, unsigned char *buffer, short bufferSize, short blockOnRequest)
{
    return find(clientId) ? 0 : ERR_INVALID_CLIENT_ID;
}

short RP1210_ReadDetailedVersion(short clientId, char *apiVersion, char *dllVersion, char *firmwareVersion)
{
    char section[16];
    struct client *client = find(clientId);

    if (!client)
        return ERR_INVALID_CLIENT_ID;
    snprintf(section, sizeof section, "Device%d", client->device);
    GetPrivateProfileString("VendorInformation", "APIVersion", "", apiVersion, 80, ini_name());
    GetPrivateProfileString("VendorInformation", "DLLVersion", "", dllVersion, 80, ini_name());
    GetPrivateProfileString(section, "Firmware", "", firmwareVersion, 80, ini_name());
    return 0;
}
