/* Stand-in for winmm.dll's PlaySound (a sound device), built as libwinmm.so beside Program.exe,
   where Mono looks for winmm.dll. It plays nothing: it checks that the file is a readable
   RIFF/WAVE file, prints the path that it would play, and returns whether the check held. */
#include <stdio.h>
#include <string.h>

int PlaySound(const char *file, int module, int flags)
{
    char head[12];
    FILE *wav = fopen(file, "rb");
    int ok = wav && fread(head, 1, 12, wav) == 12 && !memcmp(head, "RIFF", 4) && !memcmp(head + 8, "WAVE", 4);
    if (wav)
        fclose(wav);
    if (ok)
        printf("PlaySound: %s\n", file);
    fflush(stdout);
    return ok;
}
