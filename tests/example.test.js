// End-to-end tests: start.sh serves the example site and Chromium uses its page as a person would.
const { test, before, after } = require('node:test');
const assert = require('node:assert');
const { spawn } = require('node:child_process');
const { readFileSync } = require('node:fs');
const { chromium } = require('playwright-core');

const port = process.env.PORT || 8090;
const site = `http://127.0.0.1:${port}/Default.aspx`;
let server, browser;

before(async () => {
    server = spawn('bash', [`${__dirname}/../start.sh`], { env: { ...process.env, PORT: port }, detached: true, stdio: ['ignore', 'ignore', 'inherit'] });
    browser = await chromium.launch({ executablePath: '/usr/bin/chromium', args: ['--no-sandbox', '--disable-gpu', '--disable-background-networking', '--disable-component-update', '--disable-sync', '--no-first-run'] });
    for (let tries = 0; tries < 120; tries++) {
        try {
            if ((await fetch(site)).ok) break;
        } catch { }
        await new Promise(resolve => setTimeout(resolve, 1000));
    }
});

after(async () => {
    await browser.close();
    process.kill(-server.pid);
});

async function open(query = '') {
    const page = await browser.newPage();
    page.posts = 0;
    page.on('request', request => page.posts += request.method() === 'POST');
    await page.goto(site + query);
    return page;
}

// The bodies of the page's WebResource.axd includes that hold the client class.
async function includes(page) {
    const sources = await page.$$eval('script[src*="WebResource.axd"]', scripts => scripts.map(script => script.src));
    const bodies = await Promise.all(sources.map(async source => (await page.request.get(source)).text()));
    return bodies.filter(body => body.includes('IxtaLio.Net.Examples.VirtualForm'));
}

const shown = (page, region = '') => page.locator(`${region} label.error:visible`).allTextContents();

test('regions render their controls; one include, and a startup script only where the button is found', async () => {
    const page = await open();
    assert.deepStrictEqual(await includes(page), [readFileSync(`${__dirname}/../src/VirtualForm_min.js`, 'utf8')]);
    const html = await page.content();
    assert.ok(html.includes("VirtualForm(document.getElementById('ContactForm'),'Save')"));
    assert.ok(html.includes("VirtualForm(document.getElementById('SearchForm'),'Search')"));
    assert.ok(!html.includes("getElementById('NoteForm')"));
    // With every field empty, the region without a script and its button post back unchecked.
    await Promise.all([page.waitForNavigation(), page.click('#NoteForm #Send')]);
    assert.deepStrictEqual([page.posts, await shown(page)], [1, []]);
});

test('?debug=true includes the readable script', async () => {
    const page = await open('?debug=true');
    assert.deepStrictEqual(await includes(page), [readFileSync(`${__dirname}/../src/VirtualForm_Debug.js`, 'utf8')]);
});

test('a button checks its own region only, and posts back once its fields are valid', async () => {
    const page = await open();
    for (const [region, button, result] of [['#ContactForm', '#Save', '#Saved'], ['#SearchForm', '#Search', '#Found']]) {
        const posts = page.posts;
        await page.click(button);
        assert.ok((await shown(page)).includes('This field is required.'));
        assert.deepStrictEqual(await shown(page), await shown(page, region));
        await page.fill(`${region} .email`, 'ann@');
        await page.press(`${region} .email`, 'Tab');
        await page.click(button);
        assert.ok((await shown(page, region)).includes('Please enter a valid email address.'));
        assert.strictEqual(page.posts, posts);
        for (const field of await page.locator(`${region} .required`).all()) {
            await field.fill('ann@example.com');
            await field.press('Tab');
        }
        await page.click(button);
        await page.waitForSelector(`${result}:has-text("ann@example.com")`);
        assert.strictEqual(page.posts, posts + 1);
    }
});

test('after an async postback the new button in the UpdatePanel is checked again', async () => {
    const page = await open();
    await page.fill('#Query', 'ann@example.com');
    await page.click('#Search');
    await page.waitForSelector('#Found:has-text("ann@example.com")');
    await page.fill('#Query', '');
    await page.press('#Query', 'Tab');
    await page.click('#Search');
    assert.deepStrictEqual([page.posts, await shown(page)], [1, ['This field is required.']]);
});
