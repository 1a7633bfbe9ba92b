/*
 * Stand-in for winmm.dll, the Windows sound device API, which Mono on Linux cannot load.
 * It has only the six waveOut functions that BeanDropAudio calls. There is no sound device:
 * waveOutWrite "plays" a buffer by appending its bytes to the file that WINMM_OUT names, and
 * does nothing when WINMM_OUT is unset. Every call returns 0, no error; BeanDropAudio reads no
 * header flags, so none are set.
 */
#include <stdio.h>
#include <stdlib.h>

/* The header's layout as BeanDropAudio's WaveHeader marshals it. */
typedef struct {
    const unsigned char *data;
    unsigned int buffer_length;
    unsigned int bytes_recorded;
    void *user;
    unsigned int flags;
    unsigned int loops;
    void *next;
    void *reserved;
} wave_header;

unsigned int waveOutOpen(void **handle, unsigned int device, const void *format, void *callback, void *instance, unsigned int flags)
{
    /* Any distinct non-null pointer serves as the handle; waveOutClose frees it. */
    *handle = malloc(1);
    return 0;
}

unsigned int waveOutPrepareHeader(void *handle, wave_header *header, unsigned int size)
{
    return 0;
}

unsigned int waveOutWrite(void *handle, wave_header *header, unsigned int size)
{
    const char *path = getenv("WINMM_OUT");
    FILE *out = path ? fopen(path, "ab") : NULL;
    if (out) {
        fwrite(header->data, 1, header->buffer_length, out);
        fclose(out);
    }
    return 0;
}

unsigned int waveOutUnprepareHeader(void *handle, wave_header *header, unsigned int size)
{
    return 0;
}

unsigned int waveOutReset(void *handle)
{
    return 0;
}

unsigned int waveOutClose(void *handle)
{
    free(handle);
    return 0;
}
