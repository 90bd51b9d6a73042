/*
 * Stands in for the Windows host functions that 003_ReminderPlugin (ReminderDll.dll) calls through P/Invoke:
 * user32.dll RegisterWindowMessage and SendMessage, shell32.dll ShellExecute, kernel32.dll CreateToolhelp32Snapshot,
 * Process32First, Process32Next and CloseHandle. Built into libWinApi.so by ReminderPlugin.csproj; Mono binds the three
 * DLLs to it through ReminderDll.dll.config. Strings come as ANSI (UTF-8 under Mono).
 * - RegisterWindowMessage gives one id per name (0xC000 and up, case-insensitive); SendMessage reaches no window.
 * - The snapshot lists this machine's running processes from /proc (zombies left out), szExeFile being the
 *   process name (comm, which Linux cuts to 15 characters).
 * - ShellExecute starts the program (a Windows path: quotes and backslashes allowed) with its parameters, detached.
 */
#include <dirent.h>
#include <errno.h>
#include <spawn.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <stdlib.h>
#include <sys/wait.h>
#include <unistd.h>

extern char **environ;

/* PROCESSENTRY32 as ReminderPlugin.cs declares it */
typedef struct
{
	int dwSize;
	int cntUsage;
	int th32ProcessID;
	int th32DefaultHeapID;
	int th32ModuleID;
	int cntThreads;
	int th32ParentProcessID;
	int pcPriClassBase;
	int dwFlags;
	char szExeFile[260];
} PROCESSENTRY32;

static char *g_aszMessages[0x4000];
static int g_iMessages;

unsigned int RegisterWindowMessage(const char *szMessage)
{
	int i;

	for (i = 0; i < g_iMessages; i++)
	{
		if (strcasecmp(g_aszMessages[i], szMessage) == 0)
		{
			return 0xC000 + i;
		}
	}
	if (g_iMessages == 0x4000)
	{
		return 0;
	}
	g_aszMessages[g_iMessages] = strdup(szMessage);
	return 0xC000 + g_iMessages++;
}

int SendMessage(unsigned int hWnd, unsigned int uMsg, void *wParam, void *lParam)
{
	return 0;
}

/* copies a Windows path: drops its quotes, backslashes become slashes */
static void CopyPath(char *szTo, const char *szFrom)
{
	for (; *szFrom != '\0'; szFrom++)
	{
		if (*szFrom != '"')
		{
			*szTo++ = *szFrom == '\\' ? '/' : *szFrom;
		}
	}
	*szTo = '\0';
}

/* returns above 32 when the program started, else SE_ERR_FNF (2), SE_ERR_ACCESSDENIED (5) or ERROR_BAD_FORMAT (11) */
void *ShellExecute(void *hWnd, const char *szOperation, const char *szFile, const char *szParameters,
	const char *szDirectory, unsigned int nShowCmd)
{
	const char *pc = szParameters != NULL ? szParameters : "";
	char szPath[strlen(szFile) + 1];
	char szDir[szDirectory != NULL ? strlen(szDirectory) + 1 : 1];
	char szArgs[strlen(pc) + 1];
	char *apszArgv[strlen(pc) / 2 + 3];
	char *pcArg = szArgs;
	int iArgs = 0;
	int bQuoted;
	int iStatus;
	pid_t pid;

	CopyPath(szPath, szFile);
	CopyPath(szDir, szDirectory != NULL ? szDirectory : "");
	apszArgv[iArgs++] = szPath;
	/* parameters split as a Windows command line: at blanks outside quotes */
	for (;;)
	{
		while (*pc == ' ' || *pc == '\t')
		{
			pc++;
		}
		if (*pc == '\0')
		{
			break;
		}
		apszArgv[iArgs++] = pcArg;
		for (bQuoted = 0; *pc != '\0' && (bQuoted || (*pc != ' ' && *pc != '\t')); pc++)
		{
			if (*pc == '"')
			{
				bQuoted = !bQuoted;
			}
			else
			{
				*pcArg++ = *pc;
			}
		}
		*pcArg++ = '\0';
	}
	apszArgv[iArgs] = NULL;

	/* a child starts the program and ends, so the program runs on by itself as on Windows */
	pid = fork();
	if (pid == 0)
	{
		if (szDir[0] != '\0' && chdir(szDir) != 0)
		{
			_exit(errno);
		}
		_exit(posix_spawnp(&pid, szPath, NULL, NULL, apszArgv, environ));
	}
	waitpid(pid, &iStatus, 0);
	switch (WEXITSTATUS(iStatus))
	{
	case 0:
		return (void *)42;
	case ENOENT:
		return (void *)2;
	case ENOEXEC:
		return (void *)11;
	default:
		return (void *)5;
	}
}

void *CreateToolhelp32Snapshot(unsigned int dwFlags, unsigned int th32ProcessID)
{
	return opendir("/proc");
}

int Process32Next(void *hSnapshot, PROCESSENTRY32 *pEntry)
{
	struct dirent *pDirent;
	char szStat[512];
	char *pcName;
	char *pcEnd;
	FILE *pFile;
	size_t iLength;

	while ((pDirent = readdir(hSnapshot)) != NULL)
	{
		snprintf(szStat, sizeof(szStat), "/proc/%s/stat", pDirent->d_name);
		if (pDirent->d_name[0] < '1' || pDirent->d_name[0] > '9' || (pFile = fopen(szStat, "r")) == NULL)
		{
			continue; /* not a process, or it has ended since */
		}
		/* "PID (NAME) STATE ...": a zombie (Z) has ended, only its parent has not yet collected it */
		iLength = fread(szStat, 1, sizeof(szStat) - 1, pFile);
		fclose(pFile);
		szStat[iLength] = '\0';
		pcName = strchr(szStat, '(');
		pcEnd = strrchr(szStat, ')');
		if (pcName == NULL || pcEnd == NULL || pcEnd[1] == '\0' || pcEnd[2] == 'Z')
		{
			continue;
		}
		*pcEnd = '\0';
		snprintf(pEntry->szExeFile, sizeof(pEntry->szExeFile), "%s", pcName + 1);
		pEntry->th32ProcessID = atoi(pDirent->d_name);
		return 1;
	}
	return 0;
}

int Process32First(void *hSnapshot, PROCESSENTRY32 *pEntry)
{
	rewinddir(hSnapshot);
	return Process32Next(hSnapshot, pEntry);
}

int CloseHandle(void *hObject)
{
	return closedir(hObject) == 0;
}
