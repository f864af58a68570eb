/*
 * Stand-in for Windows' winmm.dll (the MCI string interface), which these machines lack.
 * Mono loads it for DllImport("winmm.dll") as libwinmm.so (LD_LIBRARY_PATH or beside the
 * assemblies). It makes no sound and shows no video: each alias keeps its file, mode, position,
 * speed and volume, and a play moves the position on in real time at the set speed.
 * Lengths come from the file's RIFF/WAVE header, length and size of a video from its AVI header.
 * Build: gcc -shared -fPIC -o libwinmm.so winmm.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define ERR_UNRECOGNIZED_KEYWORD 259
#define ERR_UNRECOGNIZED_COMMAND 261
#define ERR_INVALID_DEVICE_NAME 263
#define ERR_BAD_INTEGER 270
#define ERR_UNSUPPORTED_FUNCTION 274
#define ERR_FILE_NOT_FOUND 275
#define ERR_OUTOFRANGE 282
#define ERR_DUPLICATE_ALIAS 289
#define ERR_INVALID_FILE 296
#define ERR_TOO_MANY_DEVICES 297

#define MAX_DEV 32
#define MAX_TOK 16

struct device {
	int used, video, playing;
	char alias[128], file[1024];
	long length, pos, to, speed, volume, width, height;
	double started;
};

static struct device devs[MAX_DEV];

static double now_ms(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return ts.tv_sec * 1000.0 + ts.tv_nsec / 1e6;
}

/* Brings pos up to date; a play that has reached its end stops there. */
static void update(struct device *d)
{
	if (!d->playing)
		return;
	double t = now_ms();
	long p = d->pos + (long)((t - d->started) * d->speed / 1000.0);
	d->started = t;
	if (p >= d->to) {
		p = d->to;
		d->playing = 0;
	}
	d->pos = p;
}

static unsigned long le32(const unsigned char *b)
{
	return b[0] | (b[1] << 8) | (b[2] << 16) | ((unsigned long)b[3] << 24);
}

/* Reads the length (ms) of a WAVE file, or length and size of an AVI file. */
static int read_header(struct device *d)
{
	unsigned char b[4096];
	FILE *f = fopen(d->file, "rb");
	if (!f)
		return ERR_FILE_NOT_FOUND;
	size_t n = fread(b, 1, sizeof b, f);
	fclose(f);
	if (n < 12 || memcmp(b, "RIFF", 4) != 0)
		return ERR_INVALID_FILE;
	if (memcmp(b + 8, "WAVE", 4) == 0) {
		unsigned long rate = 0;
		size_t i = 12;
		while (i + 8 <= n) {
			unsigned long size = le32(b + i + 4);
			if (memcmp(b + i, "fmt ", 4) == 0 && i + 20 <= n)
				rate = le32(b + i + 16);
			if (memcmp(b + i, "data", 4) == 0) {
				if (rate == 0)
					return ERR_INVALID_FILE;
				d->length = (long)(size * 1000.0 / rate);
				return 0;
			}
			i += 8 + size + (size & 1);
		}
		return ERR_INVALID_FILE;
	}
	if (memcmp(b + 8, "AVI ", 4) == 0) {
		for (size_t i = 12; i + 48 <= n; i++) {
			if (memcmp(b + i, "avih", 4) == 0) {
				const unsigned char *h = b + i + 8;
				d->length = (long)((double)le32(h) * le32(h + 16) / 1000.0);
				d->width = le32(h + 32);
				d->height = le32(h + 36);
				d->video = 1;
				return 0;
			}
		}
	}
	return ERR_INVALID_FILE;
}

static struct device *find(const char *alias)
{
	for (int i = 0; i < MAX_DEV; i++)
		if (devs[i].used && strcasecmp(devs[i].alias, alias) == 0)
			return &devs[i];
	return NULL;
}

static int number(const char *s, long *v)
{
	char *end;
	if (!s)
		return ERR_BAD_INTEGER;
	*v = strtol(s, &end, 10);
	return (*end || end == s) ? ERR_BAD_INTEGER : 0;
}

/* Splits a command into words; a quoted file name stays one word. */
static int split(char *s, char **tok)
{
	int n = 0;
	while (*s && n < MAX_TOK) {
		while (*s == ' ' || *s == '\t')
			s++;
		if (!*s)
			break;
		if (*s == '"') {
			tok[n++] = ++s;
			while (*s && *s != '"')
				s++;
		} else {
			tok[n++] = s;
			while (*s && *s != ' ' && *s != '\t')
				s++;
		}
		if (*s)
			*s++ = 0;
	}
	return n;
}

static int cmd_open(char **tok, int n)
{
	struct device d;
	memset(&d, 0, sizeof d);
	if (n < 2)
		return ERR_UNRECOGNIZED_KEYWORD;
	snprintf(d.file, sizeof d.file, "%s", tok[1]);
	for (char *p = d.file; *p; p++)
		if (*p == '\\')
			*p = '/';
	snprintf(d.alias, sizeof d.alias, "%s", tok[1]);
	for (int i = 2; i < n; i++) {
		if (strcasecmp(tok[i], "alias") == 0 && i + 1 < n)
			snprintf(d.alias, sizeof d.alias, "%s", tok[++i]);
		else if ((strcasecmp(tok[i], "type") == 0 || strcasecmp(tok[i], "parent") == 0
				|| strcasecmp(tok[i], "style") == 0) && i + 1 < n)
			i++;
		else
			return ERR_UNRECOGNIZED_KEYWORD;
	}
	if (find(d.alias))
		return ERR_DUPLICATE_ALIAS;
	int err = read_header(&d);
	if (err)
		return err;
	for (int i = 0; i < MAX_DEV; i++) {
		if (!devs[i].used) {
			d.used = 1;
			d.speed = 1000;
			d.volume = 1000;
			d.to = d.length;
			devs[i] = d;
			return 0;
		}
	}
	return ERR_TOO_MANY_DEVICES;
}

static int command(char *s, char *ret, int len)
{
	char *tok[MAX_TOK];
	int n = split(s, tok);
	if (n == 0)
		return ERR_UNRECOGNIZED_COMMAND;
	if (strcasecmp(tok[0], "open") == 0)
		return cmd_open(tok, n);
	if (n < 2)
		return ERR_UNRECOGNIZED_KEYWORD;
	struct device *d = find(tok[1]);
	if (!d)
		return ERR_INVALID_DEVICE_NAME;
	update(d);
	const char *c = tok[0], *a = n > 2 ? tok[2] : "";
	long v;
	if (strcasecmp(c, "close") == 0) {
		d->used = 0;
		return 0;
	}
	if (strcasecmp(c, "seek") == 0) {
		if (strcasecmp(a, "to") != 0 || number(n > 3 ? tok[3] : NULL, &v))
			return ERR_BAD_INTEGER;
		if (v < 0 || v > d->length)
			return ERR_OUTOFRANGE;
		d->pos = v;
		d->playing = 0;
		return 0;
	}
	if (strcasecmp(c, "status") == 0) {
		if (strcasecmp(a, "length") == 0)
			snprintf(ret, len, "%ld", d->length);
		else if (strcasecmp(a, "position") == 0)
			snprintf(ret, len, "%ld", d->pos);
		else if (strcasecmp(a, "mode") == 0)
			snprintf(ret, len, "%s", d->playing ? "playing" : "stopped");
		else
			return ERR_UNRECOGNIZED_KEYWORD;
		return 0;
	}
	if (strcasecmp(c, "where") == 0) {
		if (strcasecmp(a, "source") != 0)
			return ERR_UNRECOGNIZED_KEYWORD;
		if (!d->video)
			return ERR_UNSUPPORTED_FUNCTION;
		snprintf(ret, len, "0 0 %ld %ld", d->width, d->height);
		return 0;
	}
	if (strcasecmp(c, "set") == 0) {
		if (strcasecmp(a, "time") == 0 && n == 5 && strcasecmp(tok[3], "format") == 0
				&& (strcasecmp(tok[4], "milliseconds") == 0 || strcasecmp(tok[4], "ms") == 0))
			return 0;
		if (strcasecmp(a, "speed") == 0) {
			if (number(n > 3 ? tok[3] : NULL, &v) || v <= 0)
				return ERR_BAD_INTEGER;
			d->speed = v;
			return 0;
		}
		return ERR_UNRECOGNIZED_KEYWORD;
	}
	if (strcasecmp(c, "put") == 0) {
		if (!d->video)
			return ERR_UNSUPPORTED_FUNCTION;
		if (n != 8 || strcasecmp(a, "window") != 0 || strcasecmp(tok[3], "at") != 0)
			return ERR_UNRECOGNIZED_KEYWORD;
		for (int i = 4; i < 8; i++)
			if (number(tok[i], &v))
				return ERR_BAD_INTEGER;
		return 0;
	}
	if (strcasecmp(c, "play") == 0) {
		long to = d->length;
		for (int i = 2; i < n; i++) {
			if (strcasecmp(tok[i], "to") == 0) {
				if (number(i + 1 < n ? tok[++i] : NULL, &to))
					return ERR_BAD_INTEGER;
				if (to < d->pos || to > d->length)
					return ERR_OUTOFRANGE;
			} else if (strcasecmp(tok[i], "notify") != 0)
				return ERR_UNRECOGNIZED_KEYWORD;
		}
		d->to = to;
		d->playing = d->pos < to;
		d->started = now_ms();
		return 0;
	}
	if (strcasecmp(c, "setaudio") == 0) {
		if (n != 5 || strcasecmp(a, "volume") != 0 || strcasecmp(tok[3], "to") != 0
				|| number(tok[4], &v))
			return ERR_UNRECOGNIZED_KEYWORD;
		d->volume = v;
		return 0;
	}
	if (strcasecmp(c, "stop") == 0) {
		d->playing = 0;
		return 0;
	}
	return ERR_UNRECOGNIZED_COMMAND;
}

int mciSendStringA(const char *cmd, char *ret, int len, void *hwnd)
{
	char buf[2048], reply[256] = "";
	(void)hwnd;
	snprintf(buf, sizeof buf, "%s", cmd ? cmd : "");
	int err = command(buf, reply, sizeof reply);
	if (ret && len > 0)
		snprintf(ret, len, "%s", err ? "" : reply);
	return err;
}

int mciGetErrorString(int err, char *buf, int len)
{
	const char *s;
	switch (err) {
	case ERR_UNRECOGNIZED_KEYWORD: s = "The command has a keyword or value the device does not know."; break;
	case ERR_UNRECOGNIZED_COMMAND: s = "The command is not known."; break;
	case ERR_INVALID_DEVICE_NAME: s = "No device is open under that alias."; break;
	case ERR_BAD_INTEGER: s = "A number was expected."; break;
	case ERR_UNSUPPORTED_FUNCTION: s = "The device cannot do that for this file."; break;
	case ERR_FILE_NOT_FOUND: s = "The file was not found."; break;
	case ERR_OUTOFRANGE: s = "The position is outside the file."; break;
	case ERR_DUPLICATE_ALIAS: s = "The alias is already open."; break;
	case ERR_INVALID_FILE: s = "The file is not a WAVE or AVI file."; break;
	case ERR_TOO_MANY_DEVICES: s = "Too many devices are open."; break;
	default: s = NULL;
	}
	if (buf && len > 0)
		snprintf(buf, len, "%s", s ? s : "Unknown error.");
	return s != NULL;
}
