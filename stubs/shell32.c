/*
 * Stand-in for the Windows shell32.dll (built as libshell32.so): ShellExecute only.
 * As on Windows, trailing blanks of the file name are dropped and lpParameters is split by the
 * Windows command-line rules (backslashes stay unless they stand before a quote). The file is
 * looked up in and started in lpDirectory; an .exe is a managed program and runs under mono.
 * Returns 33 when the program was started, 2 (file not found) when there is no such file.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/wait.h>
#include <unistd.h>

#define MAX_ARGS 64

/* Splits a Windows command line into words in buf; returns the number of words. */
static int SplitCommandLine(const char *line, char *buf, char **argv, int max)
{
    int argc = 0;
    int quoted;
    size_t slashes;

    while (line != NULL && *line != '\0' && argc < max)
    {
        while (*line == ' ' || *line == '\t')
        {
            line++;
        }
        if (*line == '\0')
        {
            break;
        }
        argv[argc++] = buf;
        quoted = 0;
        while (*line != '\0' && (quoted || (*line != ' ' && *line != '\t')))
        {
            slashes = 0;
            while (*line == '\\')
            {
                slashes++;
                line++;
            }
            if (*line == '"')
            {
                memset(buf, '\\', slashes / 2);
                buf += slashes / 2;
                if (slashes % 2 == 1)
                {
                    *buf++ = '"';
                }
                else
                {
                    quoted = !quoted;
                }
                line++;
            }
            else
            {
                memset(buf, '\\', slashes);
                buf += slashes;
                if (*line != '\0' && (quoted || (*line != ' ' && *line != '\t')))
                {
                    *buf++ = *line++;
                }
            }
        }
        *buf++ = '\0';
    }
    return argc;
}

int ShellExecute(intptr_t hwnd, const char *lpOperation, const char *lpFile, const char *lpParameters, const char *lpDirectory, int nShowCmd)
{
    char file[4096];
    char *words = malloc(lpParameters != NULL ? strlen(lpParameters) + 1 : 1);
    char *argv[MAX_ARGS + 3];
    size_t len;
    int argc = 0;
    pid_t pid;

    if (lpDirectory != NULL && *lpDirectory != '\0' && lpFile[0] != '/')
    {
        snprintf(file, sizeof(file), "%s/%s", lpDirectory, lpFile);
    }
    else
    {
        snprintf(file, sizeof(file), "%s", lpFile);
    }
    len = strlen(file);
    while (len > 0 && isspace((unsigned char)file[len - 1]))
    {
        file[--len] = '\0';
    }
    if (access(file, F_OK) != 0)
    {
        free(words);
        return 2;
    }

    if (len > 4 && strcasecmp(file + len - 4, ".exe") == 0)
    {
        argv[argc++] = "mono";
    }
    argv[argc++] = file;
    argc += SplitCommandLine(lpParameters, words, argv + argc, MAX_ARGS);
    argv[argc] = NULL;

    /* The program is started from a grandchild, so it is not left behind as a zombie. */
    pid = fork();
    if (pid == 0)
    {
        if (fork() == 0)
        {
            if (lpDirectory != NULL && *lpDirectory != '\0' && chdir(lpDirectory) != 0)
            {
                _exit(127);
            }
            execvp(argv[0], argv);
            _exit(127);
        }
        _exit(0);
    }
    free(words);
    if (pid < 0)
    {
        return 0;
    }
    waitpid(pid, NULL, 0);
    return 33;
}
