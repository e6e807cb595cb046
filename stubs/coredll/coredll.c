/*
 * Stand-in for the Windows Mobile device's coredll.dll and inkx.dll, which can't be had on this host.
 * The build turns this file into coredll.dll beside the .exe and the test .dll, with the links
 * CoreDll.Dll, CoreDll.dll and inkx.dll to it: Mono's library names are case-sensitive, and links
 * share this one library and its state.
 * LocalAlloc, LocalFree, RegisterWindowMessage, CreateMutexW and GetLastError are done here.
 * InitInkX loads the managed InkX half (class Microsoft.WindowsCE.Forms.InkX of the
 * Microsoft.WindowsCE.Forms stand-in) through Mono's embedding API; that half hands back the
 * function pointers to which the window calls below go.
 * SendMessage goes straight to the InkX window procedure, not through a procedure set with
 * SetWindowLong: those have 32-bit parameters, and on this 64-bit host a pointer in wParam or
 * lParam doesn't fit them. A number parameter can arrive with a dirty upper half, so the managed
 * half reads numbers as their low 32 bits.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <fcntl.h>
#include <libgen.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <unistd.h>

#define ERROR_ALREADY_EXISTS 183

static int last_error;

static struct {
	void *(*create)(void *className, void *parent);
	void *(*set_long)(void *hwnd, int index, void *value);
	int (*set_pos)(void *hwnd, int x, int y, int cx, int cy);
	int (*set_text)(void *hwnd, void *text);
	void *(*set_focus)(void *hwnd);
	intptr_t (*send)(void *hwnd, uint32_t msg, intptr_t wParam, intptr_t lParam);
} ink;

void *LocalAlloc(uint64_t flags, uint64_t bytes)
{
	bytes = (uint32_t) bytes ? (uint32_t) bytes : 1;
	return (flags & 0x40) ? calloc(1, bytes) : malloc(bytes);
}

void *LocalFree(void *block)
{
	free(block);
	return NULL;
}

int GetLastError(void)
{
	return last_error;
}

/* The same name gives the same number (0xC000 to 0xFFFF) in every program. */
int RegisterWindowMessage(const char *name)
{
	uint32_t hash = 2166136261u;
	for (; *name; name++)
		hash = (hash ^ (unsigned char) *name) * 16777619u;
	return 0xC000 + (int) (hash % 0x4000);
}

/* A named lock for the whole machine: a file in the temp folder, held with flock while the
 * program runs. */
int CreateMutexW(void *attributes, int initialOwner, const char *name)
{
	char path[4096];
	const char *tmp = getenv("TMPDIR");
	int fd;

	snprintf(path, sizeof path, "%s/%s.mutex", tmp && *tmp ? tmp : "/tmp", name);
	fd = open(path, O_RDWR | O_CREAT, 0666);
	if (fd < 0)
	{
		last_error = 5;
		return 0;
	}
	last_error = flock(fd, LOCK_EX | LOCK_NB) == 0 ? 0 : ERROR_ALREADY_EXISTS;
	return fd + 1;
}

void InitInkX(void)
{
	static int started;
	void *(*domain_get)(void) = dlsym(RTLD_DEFAULT, "mono_domain_get");
	void *(*assembly_open)(void *, const char *) = dlsym(RTLD_DEFAULT, "mono_domain_assembly_open");
	void *(*get_image)(void *) = dlsym(RTLD_DEFAULT, "mono_assembly_get_image");
	void *(*class_from_name)(void *, const char *, const char *) = dlsym(RTLD_DEFAULT, "mono_class_from_name");
	void *(*get_method)(void *, const char *, int) = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
	void *(*invoke)(void *, void *, void **, void **) = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
	Dl_info self;
	char folder[4096], path[4096];
	void *assembly;

	if (started || !domain_get || !assembly_open || !get_image || !class_from_name || !get_method || !invoke)
		return;
	/* The managed half sits beside this library. */
	dladdr((void *) InitInkX, &self);
	snprintf(folder, sizeof folder, "%s", self.dli_fname);
	snprintf(path, sizeof path, "%s/Microsoft.WindowsCE.Forms.dll", dirname(folder));
	assembly = assembly_open(domain_get(), path);
	if (!assembly)
		return;
	started = 1;
	invoke(get_method(class_from_name(get_image(assembly), "Microsoft.WindowsCE.Forms", "InkX"), "Init", 0), NULL, NULL, NULL);
}

/* Called by the managed InkX half from InkX.Init. */
void InkXRegister(void *create, void *set_long, void *set_pos, void *set_text, void *set_focus, void *send)
{
	ink.create = create;
	ink.set_long = set_long;
	ink.set_pos = set_pos;
	ink.set_text = set_text;
	ink.set_focus = set_focus;
	ink.send = send;
}

/* Calls an EDITSTREAM callback for the managed InkX half. */
uint32_t InkXStream(void *callback, void *cookie, void *buffer, int cb, int *transferred)
{
	return ((uint32_t (*)(void *, void *, int, int *)) callback)(cookie, buffer, cb, transferred);
}

void *CreateWindowExW(uint32_t exStyle, void *className, void *windowName, uint32_t style, int x, int y,
	int cx, int cy, void *parent, intptr_t menu, intptr_t instance, intptr_t param)
{
	return ink.create ? ink.create(className, parent) : NULL;
}

void *SetWindowLong(void *hwnd, int index, void *value)
{
	return ink.set_long ? ink.set_long(hwnd, index, value) : NULL;
}

int CallWindowProc(void *proc, void *hwnd, uint32_t msg, uint32_t wParam, uint32_t lParam)
{
	return proc ? ((int (*)(void *, uint32_t, uint32_t, uint32_t)) proc)(hwnd, msg, wParam, lParam) : 0;
}

int SetWindowPos(void *hwnd, intptr_t insertAfter, int x, int y, int cx, int cy, uint32_t flags)
{
	return ink.set_pos ? ink.set_pos(hwnd, x, y, cx, cy) : 0;
}

int SetWindowText(void *hwnd, void *text)
{
	return ink.set_text ? ink.set_text(hwnd, text) : 0;
}

void *SetFocus(void *hwnd)
{
	return ink.set_focus ? ink.set_focus(hwnd) : NULL;
}

intptr_t SendMessage(void *hwnd, uint32_t msg, intptr_t wParam, intptr_t lParam)
{
	return ink.send ? ink.send(hwnd, msg, wParam, lParam) : 0;
}
